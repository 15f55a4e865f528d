/*
 * Keeps one persistent instance across scene loads that holds the current spawn point ID; any
 * extra copy destroys itself.
 */
using UnityEngine;

public class SpawnManager : MonoBehaviour
{
    public static SpawnManager Instance;
    public string spawnPointID;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            spawnPointID = "fromIntro"; // Default spawn point
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
