/*
 * A persistent singleton that fades a full-screen image to opaque, loads a scene, then fades back
 * in after the load. Each load request sets isFading and shouldFadeInOnSceneLoad. The sceneLoaded
 * handler uses the second flag to start the fade-in, and isFading clears only at the end of that
 * fade, so requests made during the whole sequence are ignored. FadeAndLoadScene also closes and
 * locks the inventory, and the load handler unlocks it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class ScreenFader : MonoBehaviour
{
    public static ScreenFader Instance;
    public Image fadeImage;
    public float fadeDuration = 1f;

    private bool shouldFadeInOnSceneLoad = false;
    public bool isFading = false;
    private Color targetFadeColor = Color.black;

    private void Awake()
    {

            // A second fader, for example one placed in a later scene, destroys itself, so the
            // first instance and its subscription remain.
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(gameObject);

            // Only the surviving instance subscribes, and OnDestroy removes the subscription.
            SceneManager.sceneLoaded += OnSceneLoaded;


    }

    private string sceneToLoad;

    public void FadeAndLoadScene(string sceneName)
    {
        if (isFading) return;

        isFading = true;
        sceneToLoad = sceneName;
        shouldFadeInOnSceneLoad = true;

        targetFadeColor = Color.black; // По умолчанию

        // The image starts out transparent, and Fade changes only its alpha.
        fadeImage.color = new Color(0f, 0f, 0f, 0f); // alpha = 0

        if (InventoryManager.Instance != null)
        {
            if (InventoryManager.Instance.isOpen)
                InventoryManager.Instance.CloseInventory();
            InventoryManager.Instance.canOpenInventory = false;
        }

        StartCoroutine(FadeOutThenLoad());
    }


    private IEnumerator FadeOutThenLoad()
    {
        yield return Fade(0, 1); // Плавное затемнение

        SceneManager.LoadScene(sceneToLoad);
    }


    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (shouldFadeInOnSceneLoad)
        {
            shouldFadeInOnSceneLoad = false;
            StartCoroutine(FadeInAfterLoad());

            if (InventoryManager.Instance != null)
            {
                InventoryManager.Instance.canOpenInventory = true;
            }
        }
    }
    private IEnumerator FadeInAfterLoad()
    {
        yield return Fade(1, 0); // Плавное проявление

        isFading = false; // Сброс в самом конце
    }


    private IEnumerator Fade(float from, float to)
    {
        float t = 0;
        // The colour channels come from the image's current colour, which is why callers set the
        // colour before fading.
        Color color = fadeImage.color;

        while (t < fadeDuration)
        {
            t += Time.deltaTime;
            // Lerp clamps values past 1 on the last frame. Example: with a duration of 1 and 0.4 s
            // frames, alpha goes 0.4, 0.8, 1. With a duration of 0 the loop is skipped.
            float a = Mathf.Lerp(from, to, t / fadeDuration);
            color.a = a;
            fadeImage.color = color;
            yield return null;
        }

        // Setting the exact target afterwards makes the fade end fully opaque or fully clear,
        // whatever the frame timing.
        color.a = to;
        fadeImage.color = color;
    }

    public void FadeToColorAndLoadScene(string sceneName, Color color)
    {
        if (isFading) return;

        isFading = true;
        sceneToLoad = sceneName;
        shouldFadeInOnSceneLoad = true;
        targetFadeColor = color;

        // This path keeps the given colour and, unlike FadeAndLoadScene, leaves the inventory
        // alone.
        fadeImage.color = new Color(color.r, color.g, color.b, 0f);
        StartCoroutine(FadeOutThenLoad());
    }



    private void OnDestroy()
    {
        if (Instance == this)
        {
            SceneManager.sceneLoaded -= OnSceneLoaded; // Очень важно для чистоты
        }
    }
}
