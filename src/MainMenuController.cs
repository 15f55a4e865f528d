/*
 * Runs a two-button main menu (start and exit) driven by the keyboard. Both buttons begin fully
 * transparent. Once another script calls StartFadeInAndEnable, a coroutine fades them in over half
 * a second, and only then turns input on and applies the highlight sprites. While input is on,
 * up/down or W/S cycles the selection with a sound, and E confirms it: either a fade into the
 * intro scene through ScreenFader, or quitting. A static Instance lets other scripts reach the
 * menu, and any second copy destroys itself in Awake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem; // Новая Input System
using System.Collections;

public class MainMenuController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and read by MainMenuIntro to start the fade, so it must be assigned before that
    /// call.
    /// </summary>
    public static MainMenuController Instance;
    
    [Header("Start Button")]
    public SpriteRenderer startRenderer;
    public Sprite startActiveSprite;
    public Sprite startInactiveSprite;

    [Header("Exit Button")]
    public SpriteRenderer exitRenderer;
    public Sprite exitActiveSprite;
    public Sprite exitInactiveSprite;
    public AudioSource SelectSound;
    public AudioSource TapSound;

    /// <summary>
    /// 0 is the start button and 1 is exit; the menu opens with start selected.
    /// </summary>
    private int currentIndex = 0;
    /// <summary>
    /// Stays false until the fade coroutine finishes, so key presses during the logo slide and the
    /// fade are ignored.
    /// </summary>
    private bool inputEnabled = false; // вход выключен по умолчанию

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    void Start()
    {
        // делаем кнопки полностью прозрачными на старте
        SetButtonAlpha(startRenderer, 0f);
        SetButtonAlpha(exitRenderer, 0f);
    }

    void Update()
    {
        if (!inputEnabled) return;

        // The else-if chain handles at most one action per frame, with down taking priority over
        // up, and both over E.
        if (Keyboard.current.downArrowKey.wasPressedThisFrame || Keyboard.current.sKey.wasPressedThisFrame)
            ChangeSelection(1);
        else if (Keyboard.current.upArrowKey.wasPressedThisFrame || Keyboard.current.wKey.wasPressedThisFrame)
            ChangeSelection(-1);
        else if (Keyboard.current.eKey.wasPressedThisFrame)
            ConfirmSelection();
    }

    // вызывает MainMenuIntro после того, как логотип сдвинется
    public void StartFadeInAndEnable()
    {
        StartCoroutine(FadeInButtons());
    }

    private IEnumerator FadeInButtons()
    {
        float duration = 0.5f; // время фейда
        float time = 0f;

        while (time < duration)
        {
            // Alpha climbs from 0 toward 1, but the loop exits before reaching it, so full opacity
            // is set explicitly after the loop.
            float alpha = time / duration;
            SetButtonAlpha(startRenderer, alpha);
            SetButtonAlpha(exitRenderer, alpha);
            time += Time.deltaTime;
            yield return null;
        }

        SetButtonAlpha(startRenderer, 1f);
        SetButtonAlpha(exitRenderer, 1f);

        inputEnabled = true; // теперь кнопки можно нажимать
        UpdateVisuals();
    }

    private void SetButtonAlpha(SpriteRenderer sr, float alpha)
    {
        if (sr != null)
        {
            Color c = sr.color;
            c.a = alpha;
            sr.color = c;
        }
    }

    // Смена выбора
    private void ChangeSelection(int delta)
    {
        // Adding 2 before the modulo keeps the result non-negative: from 0 with delta -1 gives
        // (0-1+2)%2 = 1, and from 1 with delta 1 gives 4%2 = 0, so the selection wraps between the
        // two buttons.
        currentIndex = (currentIndex + delta + 2) % 2;
        UpdateVisuals();
        SelectSound.Play();
    }

    // Обновление визуалов кнопок
    private void UpdateVisuals()
    {
        startRenderer.sprite = (currentIndex == 0) ? startActiveSprite : startInactiveSprite;
        exitRenderer.sprite  = (currentIndex == 1) ? exitActiveSprite  : exitInactiveSprite;
    }

    // Выполняем действие
    private void ConfirmSelection()
    {
        switch (currentIndex)
        {
            case 0:
                Debug.Log("Start selected");
                ScreenFader.Instance.FadeAndLoadScene("Scene_Intro");
                break;
            case 1:
                Debug.Log("Exit selected");
                Application.Quit();
                break;
        }
        // The tap sound plays for either choice, after the scene load request or the quit call.
        TapSound.Play();
    }
}
