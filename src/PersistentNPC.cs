using UnityEngine;

public class PersistentNPC : MonoBehaviour
{
    public string uniqueID; // уникальный идентификатор NPC (например, "Protohound_03")

    /// <summary>
    /// Runs in Start so NarrativeStateManager.Instance has been set up by then; the ID must match
    /// the saved one exactly.
    /// </summary>
    void Start()
    {
        // Если NPC уже деактивирован — выключаем его
        if (NarrativeStateManager.Instance.IsObjectDeactivated(uniqueID))
        {
            gameObject.SetActive(false);
        }
    }
}
