using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Moves a 2D rigidbody from Input System move input, casting ahead first so it stops at colliders,
/// and drives a random blink and footstep audio.
/// </summary>
public class PlayerController : MonoBehaviour
{

    public bool canMove = true;
    public bool isBlinking = false;
    public float moveSpeed = 0.7f; // Movement Speed
    public float collisionOffset = 0.05f; // Prevents stuttering against walls
    public bool canBlink = true;
    public float timeUntilBlink = 1000f;
    public float blinkingTime = 0.3f;
    private List<RaycastHit2D> castCollision = new List<RaycastHit2D>();
    public AudioClip stepClip;
    private AudioSource audioSource;
    public ContactFilter2D movementFilter;
    private Vector2 movementInput;
    private Rigidbody2D rb;
    public Animator animator;
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
    }

    void FixedUpdate()
    {
        if (!canMove || GlobalFunctionInvoker.Instance.isScreamerPlaying)
            return;

        if (movementInput != Vector2.zero)
        {
            canBlink = false;
            isBlinking = false;

            // The cast reaches one step plus collisionOffset, so a wall closer than that blocks
            // the whole step instead of letting the body touch and stutter.
            int count = rb.Cast(movementInput, movementFilter, castCollision, moveSpeed * Time.fixedDeltaTime + collisionOffset);
            if (count == 0)
            {
                rb.MovePosition(rb.position + movementInput * moveSpeed * Time.fixedDeltaTime);
                // Idle direction updates only on a successful step, so the facing after stopping
                // is the last direction actually moved.
                animator.SetFloat("HorizontalIdle", movementInput.x);
                animator.SetFloat("VerticalIdle", movementInput.y);
            }
        }
        else
        {
            canBlink = true;
        }

        // Blinking control
        if (canBlink)
        {
            if (isBlinking)
            {
                if (blinkingTime <= 0)
                {
                    animator.SetBool("isBlinking", false);
                    isBlinking = false;
                    timeUntilBlink = 1000;
                }
                else
                {
                    // Counts down by a fixed 0.1 per physics tick, not by time, so a 0.3 blink
                    // lasts about three to four FixedUpdate calls.
                    blinkingTime -= 0.1f;
                }
            } else {
                // Drains a random 0 to 10 per tick, about 5 on average, so from 1000 a blink comes
                // after roughly 200 ticks of standing still.
                timeUntilBlink -= (Random.value * 10);

                if (timeUntilBlink <= 0)
                {
                    animator.SetBool("isBlinking", true);
                    isBlinking = true;
                    blinkingTime = 0.3f;
                }
            }
        }
        else
        {
            animator.SetBool("isBlinking", false);
        }

        // Animator updates
        animator.SetFloat("Horizontal", movementInput.x);
        animator.SetFloat("Vertical", movementInput.y);
        animator.SetFloat("Speed", movementInput.sqrMagnitude);

        // This block repeats the step above in the same tick. MovePosition only moves the body at
        // the next physics step, so both calls aim at the same point and the speed stays moveSpeed.
        if (movementInput != Vector2.zero)
        {
            canBlink = false;
            isBlinking=false;
            // start stepping sound
            if(!audioSource.isPlaying){
                audioSource.clip = stepClip;
                audioSource.Play();
            }
            int count = rb.Cast(movementInput, movementFilter, castCollision, moveSpeed * Time.fixedDeltaTime + collisionOffset);
            if (count == 0)
            {
                rb.MovePosition(rb.position + movementInput * moveSpeed * Time.fixedDeltaTime);
                animator.SetFloat("HorizontalIdle", movementInput.x);
                animator.SetFloat("VerticalIdle", movementInput.y);
            }
        } else
        {
            // stop stepping sound
            if(audioSource.isPlaying){
                audioSource.Stop();
            }
            canBlink = true;
        }
    }

    void OnMove(InputValue movementValue)
    {
        // If screamer is playing, force the player to stand still
        if (GlobalFunctionInvoker.Instance.isScreamerPlaying)
        {
            // Zeroing here means a move held through the screamer stays at zero until the next
            // input event arrives.
            movementInput = Vector2.zero; // Forcefully stop movement
            return; // Skip movement input when the screamer is playing
        }

        // Normal movement input if no screamer is playing
        movementInput = movementValue.Get<Vector2>();
    }

}
