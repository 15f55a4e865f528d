/*
 * While the player's collider is inside this door's 2D trigger, the Interact action stores the
 * door's spawn id in SpawnManager and fades to the target scene. Entering shows the player's door
 * prompt and hides the object prompt; leaving hides the door prompt. Interaction is ignored while
 * a screamer plays, the inventory is open or a textbox is open.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class Door : MonoBehaviour
{
    public string targetSceneName;
    public string spawnPointID;
    private bool playerInRange = false;
    private PlayerInputActions inputActions;
    private ScreenFader screenFader;
    private GameObject doorinteractPrompt;
    private GameObject objectinteractPrompt;
    void Awake()
    {
        // Each door owns its own input actions, subscribed in OnEnable and unsubscribed in
        // OnDisable so a disabled door stops reacting.
        inputActions = new PlayerInputActions();
        screenFader = FindObjectOfType<ScreenFader>();
    }

    void OnEnable()
    {
        inputActions.Enable();
        inputActions.Player.Interact.performed += OnInteract; 
    }

    void OnDisable()
    {
        inputActions.Player.Interact.performed -= OnInteract;
        inputActions.Disable();
    }

    /// <summary>
    /// Fires for every enabled door in the scene; playerInRange decides which one acts.
    /// </summary>
    void OnInteract(InputAction.CallbackContext context)
    {
        if (GlobalFunctionInvoker.Instance.isScreamerPlaying)
            return;

        if (InventoryManager.Instance != null && InventoryManager.Instance.isOpen)
            return;

        if (TextboxManager.Instance.IsOpen())
            return;

        if (playerInRange)
        {
            // Set before the load so the new scene finds this door's spawn id.
            SpawnManager.Instance.spawnPointID = spawnPointID;
            ScreenFader.Instance.FadeAndLoadScene(targetSceneName);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            playerInRange = true;
            // Prompts are looked up by name among the player's children; a missing child yields
            // null through ?. and is then skipped.
            doorinteractPrompt = other.transform.Find("DoorInteractPrompt")?.gameObject;
            objectinteractPrompt = other.transform.Find("ObjectInteractPrompt")?.gameObject;
            if (doorinteractPrompt != null)
            {
                doorinteractPrompt.SetActive(true);
                // The object prompt is hidden only when a door prompt was found.
                if (objectinteractPrompt != null)
                {
                    objectinteractPrompt.SetActive(false);
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            playerInRange = false;
            // The object prompt hidden on entry is not shown again here.
            if (doorinteractPrompt != null)
            {
                doorinteractPrompt.SetActive(false);
            }
        }
    }
}
