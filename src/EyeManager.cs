using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent singleton that spawns eyes around the player while the flashlight is off or weak;
/// enough of them play the screamer and end in the death scene.
/// </summary>
public class EyeManager : MonoBehaviour
{
    public static EyeManager Instance;

    [Header("Prefabs")]
    public GameObject eyePrefab;
    public GameObject screamerPrefab;

    [Header("Spawning")]
    public float spawnInterval = 5f;
    public int eyesToKill = 5;
    public float spawnDistance = 1.5f;

    [Header("Death")]
    public float screamerDuration = 2f;
    public string deathSceneName = "Scene_Death";
    public string deathMessage = "Глаза в темноте дождались своего.";

    public float eyeTimer;
    public int eyesSpawned;
    public bool isSpawningEyes;

    private List<GameObject> spawnedEyes = new List<GameObject>();

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// Called by GlobalFunctionInvoker every frame.
    /// </summary>
    public void HandleEyeSpawning()
    {
        GlobalFunctionInvoker invoker = GlobalFunctionInvoker.Instance;
        // Eyes only live in the dark: switching it off clears the ones that are out.
        if (!invoker.enableDarkness)
        {
            ClearAllEyes();
            return;
        }
        if (invoker.isScreamerPlaying)
            return;

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player == null)
            return;

        // A strong light keeps them away; 0.4 is where GlobalFunctionInvoker clears them.
        if (invoker.maskenabled && invoker.flashlightCharge > 0.4f)
            return;

        isSpawningEyes = true;
        eyeTimer += Time.deltaTime;
        if (eyeTimer < spawnInterval)
            return;

        eyeTimer = 0f;
        float angle = Random.Range(0f, 2f * Mathf.PI);
        Vector3 offset = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * spawnDistance;
        spawnedEyes.Add(Instantiate(eyePrefab, player.transform.position + offset, Quaternion.identity));
        eyesSpawned++;

        if (eyesSpawned >= eyesToKill)
            StartCoroutine(PlayScreamer());
    }

    IEnumerator PlayScreamer()
    {
        GlobalFunctionInvoker.Instance.isScreamerPlaying = true;
        GlobalFunctionInvoker.Instance.deathMessage = deathMessage;

        // EyeScreamer keeps itself across the load and at the camera's centre.
        GameObject screamer = Instantiate(screamerPrefab);
        yield return new WaitForSeconds(screamerDuration);

        ClearAllEyes();
        // A fade already running, such as a door's, would drop the request.
        yield return new WaitUntil(() => !ScreenFader.Instance.isFading);
        ScreenFader.Instance.FadeAndLoadScene(deathSceneName);

        yield return new WaitUntil(() => SceneManager.GetActiveScene().name == deathSceneName);
        Destroy(screamer);
    }

    public void ClearAllEyes()
    {
        foreach (GameObject eye in spawnedEyes)
        {
            if (eye != null)
                Destroy(eye);
        }
        spawnedEyes.Clear();

        eyeTimer = 0f;
        eyesSpawned = 0;
        isSpawningEyes = false;
    }
}
