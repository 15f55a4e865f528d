/*
 * Keeps a count per interaction ID in a single instance that survives scene loads. The counts can
 * be copied out and replaced wholesale.
 */
using System.Collections.Generic;
using UnityEngine;

public class InteractionTracker : MonoBehaviour
{
    public static InteractionTracker Instance;

    private Dictionary<string, int> interactionCounts = new Dictionary<string, int>();

    private void Awake()
    {
        // A later copy destroys its own GameObject, so the first instance stays in Instance.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// An unknown ID is stored as 0 on read, so reading also adds the key.
    /// </summary>
    public int GetCount(string id)
    {
        if (!interactionCounts.ContainsKey(id))
            interactionCounts[id] = 0;

        return interactionCounts[id];
    }

    public void Increment(string id)
    {
        if (!interactionCounts.ContainsKey(id))
            interactionCounts[id] = 0;

        interactionCounts[id]++;
    }

    public void ResetAll()
    {
        interactionCounts.Clear();
    }

    public Dictionary<string, int> GetInteractionCounts()
    {
        return new Dictionary<string, int>(interactionCounts);
    }

    public void RestoreInteractionCounts(Dictionary<string, int> counts)
    {
        // Copies the given map; null yields an empty one.
        interactionCounts = new Dictionary<string, int>(counts ?? new Dictionary<string, int>());
    }
}
