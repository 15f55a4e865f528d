/*
 * Keeps one music object alive across scene loads for as long as each newly loaded scene's name is
 * listed in allowedScenes; on any other scene it destroys itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicManager : MonoBehaviour
{
    public string[] allowedScenes;

    void Awake()
    {
        // When a scene that contains another copy loads, the count is 2, so the newly awakened
        // copy destroys itself and the persisted one keeps playing.
        MusicManager[] music = FindObjectsOfType<MusicManager>();
        if (music.Length > 1)
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        bool keepMusic = false;

        foreach (string sceneName in allowedScenes)
        {
            if (scene.name == sceneName)
            {
                keepMusic = true;
                break;
            }
        }

        if (!keepMusic)
        {
            Destroy(this.gameObject);
        }
    }

    void OnDestroy()
    {
        // Unsubscribes so that a destroyed manager is not called on later scene loads.
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
}
