/*
 * Plays text lines as a cutscene through TextboxManager. It is skipped if CutsceneTracker already
 * has its ID or, with requireExactPhase set, the narrative phase differs. After the textbox
 * closes, it can record the ID, move to nextPhase and call the overridable OnCutsceneEnd.
 */
using System.Collections;
using UnityEngine;

public class InSceneCutscenePlayer : MonoBehaviour
{
    [TextArea(3, 10)]
    public string[] cutsceneLines;
    public string cutsceneID;
    /// <summary>
    /// Checked only when requireExactPhase is true.
    /// </summary>
    public StoryPhase requiredPhase;
    public bool requireExactPhase = false;
    public bool playOnStart = true;
    public bool markAsPlayed = true;
    public bool changePhaseAfterCutscene = false;
    public StoryPhase nextPhase = StoryPhase.FreeRoam;

    void Start()
    {
        if (playOnStart)
        {
            TryPlayCutscene();
        }
    }

    public void TryPlayCutscene()
    {
        if (CutsceneTracker.Instance.HasPlayed(cutsceneID))
            return;

        if (requireExactPhase && !NarrativeStateManager.Instance.IsPhase(requiredPhase))
            return;

        StartCoroutine(PlayCutscene());
    }

    private IEnumerator PlayCutscene()
    {
        // Shows the text only after this short wait, not in the same call.
        yield return new WaitForSeconds(0.01f); 

        TextboxManager.Instance.ShowText(cutsceneLines, null);

        // Waits until the textbox closes before anything is recorded.
        yield return new WaitUntil(() => !TextboxManager.Instance.IsOpen());

        // If markAsPlayed is false, the ID is not recorded here, so a later TryPlayCutscene can
        // play it again.
        if (markAsPlayed)
            CutsceneTracker.Instance.MarkPlayed(cutsceneID);

        if (changePhaseAfterCutscene)
        {
            NarrativeStateManager.Instance.SetPhase(nextPhase);
        }

        OnCutsceneEnd(); 
    }

    protected virtual void OnCutsceneEnd() { }
}
