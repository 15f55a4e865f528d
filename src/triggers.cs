using UnityEngine;

/// <summary>
/// Holds Inspector references to two trigger GameObjects; no behaviour.
/// </summary>
public class triggers : MonoBehaviour
{
    public GameObject fakeTrigger;
    public GameObject Corridor3Trigger;
}
