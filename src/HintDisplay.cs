/*
 * Slides a hint banner from anchored y 200 down to -50 over slideDuration, holds it for the
 * lifetime, slides it back and destroys its object. Awake places the banner at the start, and
 * Initialize sets the text and starts the motion.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class HintDisplay : MonoBehaviour
{
    public TextMeshProUGUI hintText;
    public float slideDuration = 0.3f;
    public float lifetime = 3f;

    private RectTransform rect;
    private Vector2 startPos;
    private Vector2 endPos;

    void Awake()
    {
        rect = GetComponent<RectTransform>();
        startPos = new Vector2(0, 200); 
        endPos = new Vector2(0, -50);   
        rect.anchoredPosition = startPos;
    }

    public void Initialize(string message, float duration)
    {
        hintText.text = message;
        // The passed duration replaces the inspector lifetime.
        lifetime = duration;
        StartCoroutine(SlideRoutine());
    }

    IEnumerator SlideRoutine()
    {
        float t = 0f;
        while (t < slideDuration)
        {
            t += Time.deltaTime;
            // On the last frame t / slideDuration may go past 1; Vector2.Lerp clamps it, and the
            // next line snaps exactly to endPos.
            rect.anchoredPosition = Vector2.Lerp(startPos, endPos, t / slideDuration);
            yield return null;
        }

        rect.anchoredPosition = endPos;

        yield return new WaitForSeconds(lifetime);

        t = 0f;
        while (t < slideDuration)
        {
            t += Time.deltaTime;
            rect.anchoredPosition = Vector2.Lerp(endPos, startPos, t / slideDuration);
            yield return null;
        }

        // The return slide has no final snap, because the object is removed here.
        Destroy(gameObject);
    }
}
