/*
 * Runs the death screen. It clears the screamer and pipe puzzle flags, hides both texts, then
 * after one second fades in the death message from GlobalFunctionInvoker and after two seconds the
 * skip prompt. Only once the prompt step has run does pressing E restore the last checkpoint,
 * which reloads its scene.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;

public class DeathScreenManager : MonoBehaviour
{
    public TextMeshProUGUI deathReasonText;
    public TextMeshProUGUI skipPromptText;
    private bool canSkip = false;

    void Start()
    {
        // Reset all functions
        GlobalFunctionInvoker.Instance.isScreamerPlaying = false;
        GlobalFunctionInvoker.Instance.isPipePuzzleActive = false;

        // Prepare UI
        if (deathReasonText != null)
        {
            deathReasonText.text = "";
            deathReasonText.alpha = 0f; // Start hidden
        }
        if (skipPromptText != null)
        {
            skipPromptText.alpha = 0f;
            skipPromptText.gameObject.SetActive(false);
        }

        // Show death reason first with fade-in
        Invoke(nameof(ShowDeathReason), 1f); // Delay slightly for effect
        Invoke(nameof(ShowSkipPrompt), 2f);  // Then show skip prompt
    }

    void Update()
    {
        // canSkip turns true only in ShowSkipPrompt, so E pressed in the first two seconds is
        // ignored; Keyboard.current is null when no keyboard is present.
        if (!canSkip || Keyboard.current == null) return;

        if (Keyboard.current.eKey.wasPressedThisFrame)
        {
            if (CheckpointManager.Instance.HasCheckpoint())
            {
                CheckpointManager.Instance.RestoreCheckpoint();
            }
            else
            {
                Debug.LogWarning("No checkpoint to return to.");
            }
        }
    }

    void ShowDeathReason()
    {
        if (deathReasonText != null)
        {
            deathReasonText.text = GlobalFunctionInvoker.Instance.deathMessage;
            StartCoroutine(FadeInText(deathReasonText));
        }
    }

    void ShowSkipPrompt()
    {
        if (skipPromptText != null)
        {
            skipPromptText.gameObject.SetActive(true);
            StartCoroutine(FadeInText(skipPromptText));
        }
        // Set even when skipPromptText is missing, so skipping still works without the prompt.
        canSkip = true;
    }

    /// <summary>
    /// Raises alpha linearly over one second, e.g. 0.25 s elapsed gives 0.25; Lerp clamps an
    /// overshooting last frame and the final line pins alpha at exactly 1.
    /// </summary>
    System.Collections.IEnumerator FadeInText(TextMeshProUGUI text)
    {
        float duration = 1f;
        float time = 0f;
        while (time < duration)
        {
            time += Time.deltaTime;
            float alpha = Mathf.Lerp(0f, 1f, time / duration);
            text.alpha = alpha;
            yield return null;
        }
        text.alpha = 1f;
    }
}
