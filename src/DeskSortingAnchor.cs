/*
 * Late each frame, sorts the renderer by height so lower objects draw in front.
 */
using UnityEngine;

public class DeskSortingAnchor : MonoBehaviour
{
    public SpriteRenderer targetRenderer;



    void LateUpdate()
    {
        targetRenderer.sortingOrder = Mathf.RoundToInt(transform.position.y * -100f);
    }
}
