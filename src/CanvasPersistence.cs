using UnityEngine;

/// <summary>
/// Keeps the canvas alive across scene loads. Each scene copy that runs Awake survives too, since
/// nothing removes duplicates.
/// </summary>
public class CanvasPersistence : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
