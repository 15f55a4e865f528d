/*
 * Makes a creature wander a graph of ProtohoundNode objects. Once another script enables the
 * component, Start snaps the creature to the nearest node and starts a loop. The loop idles for a
 * random time, picks a random connected node, turns the light toward it, walks there at constant
 * speed and snaps onto it. The Animator's Speed and Direction parameters track this motion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Animator))]
public class ProtohoundAI : MonoBehaviour
{
    public float speed = 1.5f;
    public float minWaitTime = 2f;
    public float maxWaitTime = 8f;

    public ProtohoundNode currentNode;
    private ProtohoundNode targetNode;
    private Animator anim;
    private bool isMoving = false;

    [SerializeField] private Transform lightContainer;

    void Start()
    {
        anim = GetComponent<Animator>();

        // Находим ближайший узел
        currentNode = FindNearestNode();

        transform.position = currentNode.transform.position;

        StartCoroutine(MovementRoutine());
    }

    void Awake()
    {
        // Disabled at load, so Start and the wander loop wait until other code enables this
        // component.
        enabled = false;
    }


    IEnumerator MovementRoutine()
    {
        while (true)
        {
            isMoving = false;
            SetAnimator(0f, transform.position);

            // This is the float overload of Random.Range, so the wait is any value between
            // minWaitTime and maxWaitTime seconds.
            float waitTime = Random.Range(minWaitTime, maxWaitTime);
            yield return new WaitForSeconds(waitTime);

            List<ProtohoundNode> neighbors = currentNode.connectedNodes;
            // A node with no connections ends the loop for good, leaving the creature idle on that
            // node.
            if (neighbors.Count == 0) yield break;

            targetNode = neighbors[Random.Range(0, neighbors.Count)];

            Vector3 dir = (targetNode.transform.position - transform.position).normalized;
            // The light is aimed once per leg, at departure, and is not updated during the walk.
            RotateLightToDirection(dir);

            isMoving = true;

            while (Vector2.Distance(transform.position, targetNode.transform.position) > 0.05f)
            {
                Vector3 moveDir = (targetNode.transform.position - transform.position).normalized;
                transform.position += moveDir * speed * Time.deltaTime;

                SetAnimator(speed, moveDir);
                yield return null;
            }

            // Snaps onto the node once within 0.05 units, so small overshoot never builds up
            // across legs.
            transform.position = targetNode.transform.position;
            currentNode = targetNode;
            isMoving = false;
        }
    }


    private ProtohoundNode FindNearestNode()
    {
        ProtohoundNode[] nodes = FindObjectsOfType<ProtohoundNode>();
        ProtohoundNode nearest = null;
        float closestDist = float.MaxValue;

        foreach (var node in nodes)
        {
            float dist = Vector2.Distance(transform.position, node.transform.position);
            if (dist < closestDist)
            {
                closestDist = dist;
                nearest = node;
            }
        }
        return nearest;
    }

    private void SetAnimator(float speedValue, Vector3 moveDir)
    {
        anim.SetFloat("Speed", speedValue);

        // Direction is written only while moving, so an idle creature keeps its last facing.
        if (speedValue > 0.01f)
        {
            int dir = GetDirection(moveDir);
            anim.SetInteger("Direction", dir);
        }
    }

    private int GetDirection(Vector3 dir)
    {
        // Codes are 0 right, 1 down, 2 left and 3 up, and ties go vertical. Example: (0.6, 0.8)
        // has |x| < |y| and y > 0, giving 3.
        if (Mathf.Abs(dir.x) > Mathf.Abs(dir.y))
            return dir.x > 0 ? 0 : 2; // Right : Left
        else
            return dir.y > 0 ? 3 : 1; // Up : Down
    }
    
        private void RotateLightToDirection(Vector2 direction)
    {
        if (lightContainer == null || direction == Vector2.zero) return;

        // Example: direction (0, 1) gives 90 degrees, pointing the light straight up.
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

        lightContainer.rotation = Quaternion.Euler(0, 0, angle);
    }
}
