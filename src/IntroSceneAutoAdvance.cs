/*
 * Shows a skip prompt after a delay, and once it has appeared, lets E skip to the black cutscene
 * scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using TMPro;

public class IntroSceneAutoAdvance : MonoBehaviour
{
    public TextMeshProUGUI skipPrompt;
    public float timeBeforeSkipTextAppears = 3f;
    
    private bool canSkip = false;
    private bool hasSkipped = false;

    void Start()
    {
        if(skipPrompt != null)
        {
            skipPrompt.alpha = 0f;
            skipPrompt.gameObject.SetActive(false);
        }
        // If skipPrompt is null, ShowSkipPrompt never sets canSkip, so skipping stays off.
        Invoke(nameof(ShowSkipPrompt), timeBeforeSkipTextAppears);
    }

    void Update()
    {
        if(!canSkip || hasSkipped) return;

        if(Keyboard.current != null && Keyboard.current.eKey.wasPressedThisFrame)
        {
            // Set first so later frames cannot start a second fade.
            hasSkipped = true;
            ScreenFader.Instance.FadeAndLoadScene("Scene_CutsceneBlack");
        }
    }

    void ShowSkipPrompt()
    {
        if(skipPrompt != null)
        {
            skipPrompt.gameObject.SetActive(true);
            StartCoroutine(FadeInText(skipPrompt));
            canSkip = true;
        }
    }

    IEnumerator FadeInText(TextMeshProUGUI text)
    {
        float duration = 1f;
        float time = 0f;

        while(time < duration)
        {
            time += Time.deltaTime;
            // Lerp clamps, so when time passes 1 second the alpha is still 1; at 60 fps each frame
            // adds about 0.017.
            float alpha = Mathf.Lerp(0f, 1f, time / duration);
            text.alpha = alpha;
            yield return null;
        }

        text.alpha = 1f;
    }
}
