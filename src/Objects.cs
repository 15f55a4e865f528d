/*
 * Only holds two object references assigned in the Inspector; it has no behavior of its own.
 */
using UnityEngine;

public class Objects : MonoBehaviour
{
    public GameObject object1;
    public GameObject object2;
}
