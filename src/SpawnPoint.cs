/*
 * Attaches a string ID, set in the Inspector, to a scene object.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    public string spawnID;
}
