/*
 * Records which cutscene ids have played in a persistent singleton; the set ignores duplicate
 * marks. CheckpointManager copies it out with GetPlayedCutscenes and replaces it wholesale with
 * RestoreCutscenes.
 */
using UnityEngine;
using System.Collections.Generic;

public class CutsceneTracker : MonoBehaviour
{
    public static CutsceneTracker Instance;

    private HashSet<string> playedCutscenes = new HashSet<string>();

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

    public bool HasPlayed(string id)
    {
        // A null or empty id never counts as played.
        return !string.IsNullOrEmpty(id) && playedCutscenes.Contains(id);
    }

    public void MarkPlayed(string id)
    {
        if (!string.IsNullOrEmpty(id))
        {
            playedCutscenes.Add(id);
        }
    }

    public List<string> GetPlayedCutscenes()
    {
        return new List<string>(playedCutscenes);
    }

    public void RestoreCutscenes(List<string> cutscenes)
    {
        // A null list gives an empty set, and duplicate ids collapse into one entry.
        playedCutscenes = new HashSet<string>(cutscenes ?? new List<string>());
    }
}
