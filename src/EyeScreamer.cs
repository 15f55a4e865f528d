/*
 * Survives scene loads and each frame moves itself to ten units in front of the centre of the main
 * camera's view.
 */
using UnityEngine;

public class EyeScreamer : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        if (Camera.main != null)
        {
            Vector3 centerPos = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 10));
            transform.position = centerPos;
        }
    }
}
