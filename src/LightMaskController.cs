/*
 * Sets the object's X and Y scale to the radius, keeping Z at 1.
 */
using UnityEngine;

public class LightMaskController : MonoBehaviour
{
    public void SetRadius(float radius)
    {
        transform.localScale = new Vector3(radius, radius, 1f);
    }
}
