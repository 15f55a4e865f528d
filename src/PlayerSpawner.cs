/*
 * Creates the player at the SpawnPoint whose spawnID matches the ID held by SpawnManager, or at
 * the world origin if none matches. In either case it points the Cinemachine camera's Follow
 * target at the new player.
 */
using UnityEngine;
using Unity.Cinemachine;

public class PlayerSpawner : MonoBehaviour
{
    public GameObject playerPrefab;

    void Start()
    {
        string spawnID = SpawnManager.Instance.spawnPointID;
        SpawnPoint[] spawnPoints = FindObjectsOfType<SpawnPoint>();

        foreach (SpawnPoint point in spawnPoints)
        {
            if (point.spawnID == spawnID)
            {
                GameObject player = Instantiate(playerPrefab, point.transform.position, Quaternion.identity);

                // Пересвязываем камеру Cinemachine с новым игроком
                CinemachineCamera cam = FindObjectOfType<CinemachineCamera>();
                if (cam != null)
                    cam.Follow = player.transform;

                // Returns after the first match, so any later points with the same ID are ignored.
                return;
            }
        }

        // Если spawnPoint не найден — создаём игрока на дефолтной позиции
        GameObject fallbackPlayer = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);

        CinemachineCamera fallbackCam = FindObjectOfType<CinemachineCamera>();
        if (fallbackCam != null)
            fallbackCam.Follow = fallbackPlayer.transform;
    }
}
