/*
 * Moves this object in a straight line to a target at a fixed speed, as a coroutine run one step
 * per frame. While it moves, one of four walk flags on its Animator is set, chosen by the larger
 * axis of the move, and all four are cleared on arrival.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Walks Ivan to a point for TextboxManager's ">ANIM: Ivan_WalkTo (x, y)".
/// </summary>
public class IvanController : MonoBehaviour
{
    public float speed = 1f;

    private Animator animator;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public IEnumerator WalkTo(Vector2 target)
    {
        Vector2 direction = target - (Vector2)transform.position;
        // Ties go vertical: a move of (1, 1) is not horizontal, so only WalkUp is set.
        bool horizontal = Mathf.Abs(direction.x) > Mathf.Abs(direction.y);
        SetWalk(horizontal && direction.x < 0, horizontal && direction.x > 0, !horizontal && direction.y > 0, !horizontal && direction.y < 0);

        Vector3 end = new Vector3(target.x, target.y, transform.position.z);
        // MoveTowards lands exactly on end, which lets the exact comparison end the loop.
        while (transform.position != end)
        {
            transform.position = Vector3.MoveTowards(transform.position, end, speed * Time.deltaTime);
            yield return null;
        }

        SetWalk(false, false, false, false);
    }

    void SetWalk(bool left, bool right, bool up, bool down)
    {
        animator.SetBool("WalkLeft", left);
        animator.SetBool("WalkRight", right);
        animator.SetBool("WalkUp", up);
        animator.SetBool("WalkDown", down);
    }
}
