/*
 * Hides the menu buttons and the cursor, then slides the logo up by moveDistance over moveDuration
 * seconds. After that it shows the buttons container and asks MainMenuController to fade the
 * buttons in and enable input.
 */
using UnityEngine;
using System.Collections;

public class MainMenuIntro : MonoBehaviour
{
    public Transform logo;
    public GameObject buttonsContainer;
    public float moveDistance = 0.5f; // насколько двигать вверх
    public float moveDuration = 1f;   // длительность анимации в секундах

    void Start()
    {
        // Кнопки скрыты
        if (buttonsContainer != null)
            buttonsContainer.SetActive(false);

        Cursor.visible = false;

        // Запускаем сдвиг логотипа
        StartCoroutine(AnimateLogo());
    }

    IEnumerator AnimateLogo()
    {
        Vector3 start = logo.position;
        Vector3 target = start + new Vector3(0, moveDistance, 0);

        float t = 0f;
        while (t < moveDuration)
        {
            t += Time.deltaTime;
            // t is advanced before the Lerp, so the last frame's fraction can pass 1; Vector3.Lerp
            // clamps it, leaving the logo exactly on target.
            logo.position = Vector3.Lerp(start, target, t / moveDuration);
            yield return null;
        }

        // Кнопки появляются только после сдвига
        if (buttonsContainer != null)
            buttonsContainer.SetActive(true);

        // Relies on MainMenuController.Instance having already been set in that controller's
        // Awake.
        MainMenuController.Instance.StartFadeInAndEnable();
    }
}
