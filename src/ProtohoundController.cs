/*
 * Holds the creature's light circle and Animator hooks. Start tints the light blue and caches the
 * Animator from this object or its children, CorruptEyes switches the tint to red, and
 * TriggerCorruption sets the Animator's CorruptNow flag.
 */
using UnityEngine;

public class ProtohoundController : MonoBehaviour
{
    [Header("Colors")]
    public Color blueLight = new Color(0.2f, 0.6f, 1f, 0.5f);
    public Color redLight = new Color(1f, 0.2f, 0.2f, 0.5f);

    [Header("Light Settings")]
    public SpriteRenderer lightCircle;

    private Animator anim;

    void Start()
    {
        SetLightColor(blueLight);
        anim = GetComponentInChildren<Animator>();
    }

    public void CorruptEyes()
    {
        SetLightColor(redLight);
    }

    public void SetLightColor(Color c)
    {
        if (lightCircle != null)
            lightCircle.color = c;
    }

    public void TriggerCorruption()
    {
        // If the Animator has not been cached yet, or none was found, the call does nothing.
        if (anim != null)
        {
            anim.SetBool("CorruptNow", true);
        }
    }
}
