/*
 * Lets the player start dialogue with an object by pressing E inside its 2D trigger. It also
 * exposes public actions that other code can call: scene loads, cutscene setup, note visibility, a
 * secret flag, Nicolas animations and pipe puzzles. Entering the trigger finds the player's prompt
 * children and shows the object prompt, and leaving hides it. An E press reads this object's count
 * from InteractionTracker, asks TextboxManager for the lines matching that count and passes itself
 * to ShowText. canInteract stays false from that press until ResetInteraction, which re-enables
 * input, restores the prompt and bumps the count, so the next press can show different lines.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.InputSystem.Utilities;
using UnityEngine.Rendering;
using Unity.Cinemachine;

public class InteractableObject : MonoBehaviour
{
    /// <summary>
    /// Full set of lines given to TextboxManager.GetLinesForInteraction, which picks what to show
    /// for the current count.
    /// </summary>
    public string[] dialogueLines;
    /// <summary>
    /// Blocks repeat presses between a started interaction and ResetInteraction. LoadSolitaire and
    /// LoadIntoSleepCutscene also clear it and never set it back.
    /// </summary>
    bool canInteract = true;
    /// <summary>
    /// Key into InteractionTracker; objects with the same ID share one count.
    /// </summary>
    public string interactionID;
    int interactionCount;
    bool playerNearby;
    /// <summary>
    /// Looked up again on trigger entry, on a press and in ResetInteraction, rather than kept from
    /// a single lookup.
    /// </summary>
    GameObject doorinteractPrompt;
    GameObject objectinteractPrompt;
    /// <summary>
    /// Puzzle spawned by this object, kept so a later call reactivates and resumes it instead of
    /// spawning another. Both HandlePipePuzzle methods use this one field.
    /// </summary>
    GameObject pipePuzzleInstance;

    private void Update()
    {
        // While a screamer or pipe puzzle runs, E presses are not handled at all.
        if(GlobalFunctionInvoker.Instance.isScreamerPlaying || GlobalFunctionInvoker.Instance.isPipePuzzleActive)
            return;
        
        // E only counts while the player is in the trigger, no textbox is open and the previous
        // interaction has been reset.
        if(playerNearby && !TextboxManager.Instance.IsOpen() && Keyboard.current != null && Keyboard.current.eKey.wasPressedThisFrame && canInteract)
        {
            // Checked after the key test, so a press while the inventory is open is dropped
            // without clearing canInteract.
            if(InventoryManager.Instance != null && InventoryManager.Instance.isOpen)
                return;

            // Cleared before anything else so a second press cannot start another interaction
            // before ResetInteraction runs.
            canInteract = false;

            GameObject player = GameObject.FindGameObjectWithTag("Player");

            // Prompts are children of the player found by name; either may be absent, hence the
            // null checks.
            Transform doorInteractTransform = player.transform.Find("DoorInteractPrompt");
            doorinteractPrompt = doorInteractTransform != null ? doorInteractTransform.gameObject : null;

            Transform objectInteractTransform = player.transform.Find("ObjectInteractPrompt");
            objectinteractPrompt = objectInteractTransform != null ? objectInteractTransform.gameObject : null;

            // Both prompts are hidden while the dialogue is shown.
            if(objectinteractPrompt != null)
                objectinteractPrompt.SetActive(false);
            
            if(doorinteractPrompt != null)
                doorinteractPrompt.SetActive(false);
            
            // Get per-object interaction count
            int count = InteractionTracker.Instance.GetCount(interactionID);
            // With count 0 the lines for the first visit are picked; after two ResetInteraction
            // calls the count is 2.
            string[] linesToShow = TextboxManager.Instance.GetLinesForInteraction(dialogueLines, count);
            TextboxManager.Instance.ShowText(linesToShow, this);
        }
    }

    /// <summary>
    /// Ends an interaction: it re-enables E, shows the object prompt again unless a screamer is
    /// playing, and raises this object's count.
    /// </summary>
    public void ResetInteraction()
    {
        canInteract = true;

        GameObject player = GameObject.FindGameObjectWithTag("Player");

        Transform doorInteractTransform = player.transform.Find("DoorInteractPrompt");
        doorinteractPrompt = doorInteractTransform != null ? doorInteractTransform.gameObject : null;

        Transform objectInteractTransform = player.transform.Find("ObjectInteractPrompt");
        objectinteractPrompt = objectInteractTransform != null ? objectInteractTransform.gameObject : null;

        if(objectinteractPrompt != null && !GlobalFunctionInvoker.Instance.isScreamerPlaying)
            objectinteractPrompt.SetActive(true);
        
        // Incremented only here, so the interaction that just ended read the old value and the
        // next press reads one more.
        InteractionTracker.Instance.Increment(interactionID);
    }

    /// <summary>
    /// Only the Player-tagged collider counts. The object prompt is shown and the door prompt
    /// hidden so just one prompt appears; if the player has no ObjectInteractPrompt, the door
    /// prompt is left as it was.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("Player"))
        {
            Transform doorInteractTransform = other.transform.Find("DoorInteractPrompt");
            doorinteractPrompt = doorInteractTransform != null ? doorInteractTransform.gameObject : null;

            Transform objectInteractTransform = other.transform.Find("ObjectInteractPrompt");
            objectinteractPrompt = objectInteractTransform != null ? objectInteractTransform.gameObject : null;

            playerNearby = true;
            Debug.Log("PlayerNearby");

            if(objectinteractPrompt != null)
            {
                objectinteractPrompt.SetActive(true);

                if(doorinteractPrompt != null)
                    doorinteractPrompt.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hides only the object prompt; the door prompt is not touched here.
    /// </summary>
    private void OnTriggerExit2D(Collider2D other)
    {
        if(other.CompareTag("Player"))
        {
            playerNearby = false;
            
            if(objectinteractPrompt != null)
                objectinteractPrompt.SetActive(false);
            
            Debug.Log("Player not nearby");
        }
    }

    /// <summary>
    /// The spawn ID is set before the fade starts, so it is already in place when the next scene
    /// loads. canInteract is left false.
    /// </summary>
    public void LoadSolitaire()
    {
        canInteract = false;

        SpawnManager.Instance.spawnPointID = "fromSolitaire";
        ScreenFader.Instance.FadeAndLoadScene("Scene_0_Solitaire");
    }

    public void EndDialogue()
    {
        TextboxManager.Instance.HideText();
    }

    /// <summary>
    /// Hands NarrativeStateManager four narration lines, the scene to load after them and the story
    /// phase, then fades into the black cutscene scene. The spawn ID matches LoadSolitaire's.
    /// </summary>
    public void LoadIntoSleepCutscene()
    {
        canInteract = false;

        SpawnManager.Instance.spawnPointID = "fromSolitaire";

        NarrativeStateManager.Instance.PrepareCutscene(new[]
        {
            "Глаза слипаются, а шум компьютера уходит на задний план, а потом и вовсе затихает.",
            "...",
            "Внезапно вы просыпаетесь от того, что вам стало некомфортно.",
            "Вы открываете глаза..."
        }, "Scene_1_Main_Computer_Twisted", StoryPhase.PostSolitaire);
        
        ScreenFader.Instance.FadeAndLoadScene("Scene_CutsceneBlack"); // Showing black because we're gonna play our dialogue under black screen
    }

    public void ShowNote()
    {
        // Only the first object found with the tag is affected, and only its alpha changes; the
        // RGB color is kept.
        GameObject noteObject = GameObject.FindGameObjectWithTag("Note"); // Find the object with the "Note" tag

        if(noteObject != null)
        {
            SpriteRenderer spriteRenderer = noteObject.GetComponent<SpriteRenderer>();
            Color color = spriteRenderer.color;
            color.a = 1f; // Set alpha to make it visible
            spriteRenderer.color = color;
        }
    }

    public void HideNote()
    {
        // Unlike ShowNote, hiding goes through GlobalFunctionInvoker.
        GlobalFunctionInvoker.Instance.HideNote();
    }

    public void SetSecret()
    {
        // Sets a global flag; nothing here clears it.
        GlobalFunctionInvoker.Instance.secretRoute = true;
        Debug.Log("Secret root active");
    }

    /// <summary>
    /// Each Nicolas method here forwards to the same-named method on a Nicolas component on this
    /// object and does nothing if none is attached.
    /// </summary>
    public void NicolasGiggle()
    {
        if(gameObject.GetComponent<Nicolas>() != null)
            gameObject.GetComponent<Nicolas>().NicolasGiggle();
    }

    public void NicolasIdle()
    {
        if(gameObject.GetComponent<Nicolas>() != null)
            gameObject.GetComponent<Nicolas>().NicolasIdle();
    }

    public void NicolasFistSlam()
    {
        if(gameObject.GetComponent<Nicolas>() != null)
            gameObject.GetComponent<Nicolas>().NicolasFistSlam();
    }

    public void NicolasHeadSlam()
    {
        if(gameObject.GetComponent<Nicolas>() != null)
            gameObject.GetComponent<Nicolas>().NicolasHeadSlam();
    }

    public void NicolasShoulderShake()
    {
        if(gameObject.GetComponent<Nicolas>() != null)
            gameObject.GetComponent<Nicolas>().NicolasShoulderShake();
    }

    /// <summary>
    /// Opens the first pipe puzzle unless its global solved flag is set. An existing instance is
    /// reactivated and resumed. Otherwise the prefab from GlobalFunctionInvoker is spawned near the
    /// camera center, and its manager is handed this object. Once past the solved check, player
    /// prompts are hidden in every case.
    /// </summary>
    public void HandlePipePuzzle1()
    {
        if(GlobalFunctionInvoker.Instance.pipesPuzzle1Solved)
        {
            Debug.Log("Puzzle 1 already solved.");
            return;
        }

        if(pipePuzzleInstance != null)
        {
            pipePuzzleInstance.SetActive(true);

            var manager = pipePuzzleInstance.GetComponent<PipePuzzleManager>();
            manager?.ResumePuzzle();
        }
        else
        {
            if(GlobalFunctionInvoker.Instance.pipePuzzlePrefab1 != null)
            {
                // Get camera center in world space
                Vector3 cameraCenter = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 10f));

                // Spawned at the origin first, then moved once the grid size is known.
                pipePuzzleInstance = Instantiate(GlobalFunctionInvoker.Instance.pipePuzzlePrefab1, Vector3.zero, Quaternion.identity);

                PipeSelector selector = pipePuzzleInstance.GetComponentInChildren<PipeSelector>();
                if(selector != null)
                {
                    int gridHeight = selector.gridSizeY;
                    float cellSize = selector.cellSize;

                    float gridHeightWorld = gridHeight * cellSize;
                    Vector3 offset = new Vector3(0f, -gridHeightWorld / 2f, 0f); // move grid origin up

                    // Offset is negative in Y, so subtracting it lifts the puzzle. With gridSizeY
                    // 6 and cellSize 1.5, the grid is 9 units tall and the puzzle sits 4.5 units
                    // above the camera center.
                    pipePuzzleInstance.transform.position = cameraCenter - offset;
                }
                else
                {
                    Debug.LogWarning("PipeSelector not found in puzzle prefab.");
                    pipePuzzleInstance.transform.position = cameraCenter; // fallback
                }

                PipePuzzleManager manager = pipePuzzleInstance.GetComponent<PipePuzzleManager>();
                if(manager != null)
                {
                    // Gives the manager a reference to this object.
                    manager.owningObject = this;
                }
            }
            else
            {
                Debug.LogError("Pipe puzzle prefab not found!");
            }
        }

        // Hide prompts
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            GameObject doorPrompt = player.transform.Find("DoorInteractPrompt")?.gameObject;
            GameObject objectPrompt = player.transform.Find("ObjectInteractPrompt")?.gameObject;

            if (doorPrompt != null)
                doorPrompt.SetActive(false);

            if (objectPrompt != null)
                objectPrompt.SetActive(false);
        }
    }

    /// <summary>
    /// Same flow as HandlePipePuzzle1, but with the second solved flag, the second prefab and
    /// PipePuzzleManager2. Both methods share pipePuzzleInstance, so whichever ran first on this
    /// object decides what gets reactivated.
    /// </summary>
    public void HandlePipePuzzle2()
    {
        if(GlobalFunctionInvoker.Instance.pipesPuzzle2Solved)
        {
            Debug.Log("Puzzle 2 already solved.");
            return;
        }

        if(pipePuzzleInstance != null)
        {
            pipePuzzleInstance.SetActive(true);

            // Resumes through PipePuzzleManager2; a null component is skipped by the
            // null-conditional call.
            var manager = pipePuzzleInstance.GetComponent<PipePuzzleManager2>();
            manager?.ResumePuzzle();
        }
        else
        {
            if(GlobalFunctionInvoker.Instance.pipePuzzlePrefab2 != null)
            {
                // Get camera center in world space
                Vector3 cameraCenter = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 10f));

                pipePuzzleInstance = Instantiate(GlobalFunctionInvoker.Instance.pipePuzzlePrefab2, Vector3.zero, Quaternion.identity);

                PipeSelector selector = pipePuzzleInstance.GetComponentInChildren<PipeSelector>();
                if(selector != null)
                {
                    int gridHeight = selector.gridSizeY;
                    float cellSize = selector.cellSize;

                    float gridHeightWorld = gridHeight * cellSize;
                    Vector3 offset = new Vector3(0f, -gridHeightWorld / 2f, 0f); // move grid origin up

                    pipePuzzleInstance.transform.position = cameraCenter - offset;
                }
                else
                {
                    Debug.LogWarning("PipeSelector not found in puzzle prefab.");
                    pipePuzzleInstance.transform.position = cameraCenter; // fallback
                }

                PipePuzzleManager2 manager = pipePuzzleInstance.GetComponent<PipePuzzleManager2>();
                if(manager != null)
                {
                    manager.owningObject = this;
                }
            }
            else
            {
                Debug.LogError("Pipe puzzle prefab not found!");
            }
        }

        // Hide prompts
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            GameObject doorPrompt = player.transform.Find("DoorInteractPrompt")?.gameObject;
            GameObject objectPrompt = player.transform.Find("ObjectInteractPrompt")?.gameObject;

            if (doorPrompt != null)
                doorPrompt.SetActive(false);

            if (objectPrompt != null)
                objectPrompt.SetActive(false);
        }
    }
}
