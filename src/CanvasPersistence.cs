using UnityEngine;

/// <summary>
/// Keeps the canvas alive across scene loads. A copy in a scene loaded again is destroyed, so only
/// the first canvas persists.
/// </summary>
public class CanvasPersistence : MonoBehaviour
{
    public static CanvasPersistence Instance;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
