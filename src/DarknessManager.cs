using UnityEngine;

/// <summary>
/// Persistent singleton that sets the alpha of the player's "Darkness" child each frame from the
/// global darkness setting.
/// </summary>
public class DarknessManager : MonoBehaviour
{
    // Singleton
    public static DarknessManager Instance;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        // Looked up every frame because the player object changes with each scene load; scenes
        // without a Player-tagged object are skipped.
        var player = GameObject.FindGameObjectWithTag("Player")?.transform;
        if (player == null)
            return;

        // Enable / Disable the darkness object
        Transform darkness = player.transform.Find("Darkness");
        if (darkness != null)
        {
            Color color;
            // Only alpha changes; the sprite's colour is kept.
            if (GlobalFunctionInvoker.Instance.enableDarkness)
            {
                SpriteRenderer spriteRenderer = darkness.GetComponent<SpriteRenderer>();
                color = spriteRenderer.color;
                color.a = GlobalFunctionInvoker.Instance.darknessOpacity;
                spriteRenderer.color = color;
            } else
            {
                SpriteRenderer spriteRenderer = darkness.GetComponent<SpriteRenderer>();
                color = spriteRenderer.color;
                color.a = 0f;
                spriteRenderer.color = color;
            }
        }
    }
}
