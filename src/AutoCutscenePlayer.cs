using UnityEngine;
using System.Collections;
using UnityEngine.InputSystem;
using static SpriteSwitchCutscene;

/// <summary>
/// Plays the cutscene text queued on NarrativeStateManager, or the inspector fallback, then sets
/// the next phase and loads the next scene.
/// </summary>
public class AutoCutscenePlayer : MonoBehaviour
{

    [Header("Optional Fallback (used if NarrativeStateManager has no data)")]
    public string[] fallbackCutsceneLines;
    public string fallbackNextSceneName;
    public StoryPhase fallbackNextPhase = StoryPhase.WarehouseCutscene;

    private void Start()
    {
        StartCoroutine(PlayCutscene());
    }


    private IEnumerator PlayCutscene()
    {

        // Short delay before reading the manager, so the textbox and managers have finished their
        // own Start.
        yield return new WaitForSeconds(0.3f);

        // Get data from manager or fallback
        NarrativeStateManager manager = NarrativeStateManager.Instance;
        bool hasQueuedLines = manager != null && manager.nextCutsceneLines != null && manager.nextCutsceneLines.Length > 0;
        string[] linesToPlay = hasQueuedLines
            ? manager.nextCutsceneLines
            : fallbackCutsceneLines;

        string sceneToLoad = (manager != null && !string.IsNullOrEmpty(manager.nextSceneAfterCutscene))
            ? manager.nextSceneAfterCutscene
            : fallbackNextSceneName;

        // The phase comes from the same source as the lines, so fallback lines set the fallback
        // phase.
        StoryPhase phaseToSet = hasQueuedLines
            ? manager.nextPhaseAfterCutscene
            : fallbackNextPhase;

        // Error checks
        if (linesToPlay == null || linesToPlay.Length == 0)
        {
            Debug.LogError("AutoCutscenePlayer: No cutscene lines to play.");
            yield break;
        }


        TextboxManager.Instance.ShowText(linesToPlay, null);
 
        // Blocks until the player has closed the textbox; the phase and scene change only after
        // that.
        yield return new WaitUntil(() => !TextboxManager.Instance.IsOpen());

        
        if (manager != null)
        {
            manager.SetPhase(phaseToSet);
            // Clearing stops the same lines from replaying when this scene loads again.
            manager.ClearCutsceneData();
        }

        // A fade still running would drop the request, so the load waits for it to finish.
        yield return new WaitUntil(() => !ScreenFader.Instance.isFading);
        ScreenFader.Instance.FadeAndLoadScene(sceneToLoad);
    }

}
