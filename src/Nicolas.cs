using UnityEngine;

/// <summary>
/// Nicolas's animations, each a trigger on his Animator; InteractableObject forwards dialogue
/// actions here.
/// </summary>
public class Nicolas : MonoBehaviour
{
    private Animator animator;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void NicolasGiggle()
    {
        animator.SetTrigger("Giggle");
    }

    public void NicolasIdle()
    {
        animator.SetTrigger("Idle");
    }

    public void NicolasFistSlam()
    {
        animator.SetTrigger("FistSlam");
    }

    public void NicolasHeadSlam()
    {
        animator.SetTrigger("HeadSlam");
    }

    public void NicolasShoulderShake()
    {
        animator.SetTrigger("ShoulderShake");
    }
}
