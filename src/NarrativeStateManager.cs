using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent singleton holding the story phase, the cutscene queued for the black cutscene scene
/// and the objects deactivated for good.
/// </summary>
public class NarrativeStateManager : MonoBehaviour
{
    public static NarrativeStateManager Instance;

    public StoryPhase currentPhase;

    [Header("Queued Cutscene")]
    public string[] nextCutsceneLines;
    public string nextSceneAfterCutscene;
    public StoryPhase nextPhaseAfterCutscene;

    private HashSet<string> deactivatedObjects = new HashSet<string>();

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    public void SetPhase(StoryPhase phase)
    {
        currentPhase = phase;
    }

    public bool IsPhase(StoryPhase phase)
    {
        return currentPhase == phase;
    }

    public void PrepareCutscene(string[] lines, string sceneName, StoryPhase phase)
    {
        nextCutsceneLines = lines;
        nextSceneAfterCutscene = sceneName;
        nextPhaseAfterCutscene = phase;
    }

    /// <summary>
    /// Back to null, so AutoCutscenePlayer uses its fallback next time.
    /// </summary>
    public void ClearCutsceneData()
    {
        nextCutsceneLines = null;
        nextSceneAfterCutscene = null;
    }

    public void DeactivateObject(string id)
    {
        deactivatedObjects.Add(id);
    }

    public bool IsObjectDeactivated(string id)
    {
        return deactivatedObjects.Contains(id);
    }
}
