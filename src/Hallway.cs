/*
 * Scene exit that fires once the player is inside its 2D trigger, no screamer is playing and no
 * fade is running. It freezes the player, records spawnPointID with SpawnManager and has
 * ScreenFader fade into targetSceneName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class Hallway : MonoBehaviour
{
    public string targetSceneName;
    public string spawnPointID;
    private bool playerInRange = false;

    /// <summary>
    /// Never reset, so each instance loads a scene at most once.
    /// </summary>
    private bool hasTriggered = false;

    public GameObject player;

    ScreenFader screenFader;

    private void Awake()
    {
        screenFader = FindObjectOfType<ScreenFader>();
    }


    void Update()
    {
        if (GlobalFunctionInvoker.Instance.isScreamerPlaying) return;

        if (playerInRange && !hasTriggered && !ScreenFader.Instance.isFading)
        {
            hasTriggered = true;

            // Falls back to the Player-tagged object when none was assigned in the inspector.
            if (player == null)
                player = GameObject.FindGameObjectWithTag("Player");
            player.GetComponent<PlayerController>().canMove = false;

            SpawnManager.Instance.spawnPointID = spawnPointID;

            ScreenFader.Instance.FadeAndLoadScene(targetSceneName);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            playerInRange = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            playerInRange = false;
        }
    }
}
