/*
 * Keeps one in-memory checkpoint for the whole game as a single instance that survives scene
 * loads. SetCheckpoint copies state out of the inventory, cutscene and interaction trackers,
 * GlobalFunctionInvoker and EyeManager into a new CheckpointData. RestoreCheckpoint pushes that
 * snapshot back into the same singletons, then fades to the saved scene at the saved spawn point.
 * HasCheckpoint lets callers such as the death screen check before restoring. Every singleton
 * named here must exist when either method runs.
 */
using UnityEngine;
using static InventoryManager;

public class CheckpointManager : MonoBehaviour
{
    public static CheckpointManager Instance;

    private CheckpointData currentCheckpoint;

    /// <summary>
    /// A second copy arriving with a later scene is destroyed, so the first manager and its
    /// checkpoint are kept.
    /// </summary>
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
    /// Each call builds a fresh snapshot and drops the previous one, so only the latest checkpoint
    /// can be restored.
    /// </summary>
    public void SetCheckpoint(string sceneName, string spawnID, StoryPhase phase)
    {
        currentCheckpoint = new CheckpointData
        {
            sceneName = sceneName,
            spawnPointID = spawnID,
            narrativePhase = phase,
        };

        // Only ids are stored; RestoreInventory receives these id lists to rebuild the inventory.
        currentCheckpoint.items = InventoryManager.Instance.items.ConvertAll(i => i.id);
        currentCheckpoint.documents = InventoryManager.Instance.documents.ConvertAll(d => d.id);
        // GetPlayedCutscenes returns a new list, so cutscenes marked later do not change this
        // snapshot.
        currentCheckpoint.playedCutscenes = CutsceneTracker.Instance.GetPlayedCutscenes();
        currentCheckpoint.objectInteractions = InteractionTracker.Instance.GetInteractionCounts();

        currentCheckpoint.secretRoute = GlobalFunctionInvoker.Instance.secretRoute;
        currentCheckpoint.eyeDocAdded = GlobalFunctionInvoker.Instance.eyeDocAdded;
        currentCheckpoint.inventoryHintPlayed = GlobalFunctionInvoker.Instance.inventoryHintPlayed;
        currentCheckpoint.enableDarkness = GlobalFunctionInvoker.Instance.enableDarkness;
        // Saved as 1 whatever the current charge, so a restore always gives a full flashlight.
        currentCheckpoint.flashlightCharge = 1f;

        currentCheckpoint.eyeTimer = EyeManager.Instance.eyeTimer;
        currentCheckpoint.eyesSpawned = EyeManager.Instance.eyesSpawned;
        currentCheckpoint.isSpawningEyes = EyeManager.Instance.isSpawningEyes;

        currentCheckpoint.pipesPuzzle1Solved = GlobalFunctionInvoker.Instance.pipesPuzzle1Solved;
        currentCheckpoint.pipesPuzzle2Solved = GlobalFunctionInvoker.Instance.pipesPuzzle2Solved;
    }

    public void RestoreCheckpoint()
    {
        // Nothing to restore before the first SetCheckpoint.
        if (currentCheckpoint == null) return;


        // restoring 
        GlobalFunctionInvoker.Instance.secretRoute = currentCheckpoint.secretRoute;
        GlobalFunctionInvoker.Instance.eyeDocAdded = currentCheckpoint.eyeDocAdded;
        GlobalFunctionInvoker.Instance.inventoryHintPlayed = currentCheckpoint.inventoryHintPlayed;
        GlobalFunctionInvoker.Instance.enableDarkness = currentCheckpoint.enableDarkness;
        GlobalFunctionInvoker.Instance.flashlightCharge = currentCheckpoint.flashlightCharge;

        EyeManager.Instance.eyeTimer = currentCheckpoint.eyeTimer;
        EyeManager.Instance.eyesSpawned = currentCheckpoint.eyesSpawned;
        EyeManager.Instance.isSpawningEyes = currentCheckpoint.isSpawningEyes;

        GlobalFunctionInvoker.Instance.pipesPuzzle1Solved = currentCheckpoint.pipesPuzzle1Solved;
        GlobalFunctionInvoker.Instance.pipesPuzzle2Solved = currentCheckpoint.pipesPuzzle2Solved;

        NarrativeStateManager.Instance.SetPhase(currentCheckpoint.narrativePhase);
        InventoryManager.Instance.RestoreInventory(currentCheckpoint.items, currentCheckpoint.documents);
        CutsceneTracker.Instance.RestoreCutscenes(currentCheckpoint.playedCutscenes);
        InteractionTracker.Instance.RestoreInteractionCounts(currentCheckpoint.objectInteractions);

        // Set before the fade starts, so the spawn id is in place when the saved scene loads.
        SpawnManager.Instance.spawnPointID = currentCheckpoint.spawnPointID;
        ScreenFader.Instance.FadeAndLoadScene(currentCheckpoint.sceneName);
        // These puzzle resets run right after the fade is requested, not after the new scene has
        // loaded.
        PuzzleManager.Instance.puzzleSolved = false;
        PuzzleManager.Instance.playerInput.Clear();
    }

    public bool HasCheckpoint()
    {
        return currentCheckpoint != null;
    }

}
