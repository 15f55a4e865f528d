/*
 * Runs one session of the second pipe puzzle, with the same flow as the first but its own solved
 * flag and door swap. Start caches the child PipeSelector, flags a pipe puzzle as active, and
 * blocks player movement, the inventory and recharging. Update offers Q as a quick exit and polls
 * the selector for a connected path. A win sets pipesPuzzle2Solved, destroys this object, gives
 * control and the interact prompt back to the player, and calls TryToSwapDoors2 when owningObject
 * is assigned. ResumePuzzle turns the object back on and locks the player again.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PipePuzzleManager2 : MonoBehaviour
{
    private PipeSelector pipeSelector;
    /// <summary>
    /// Guards the solve branch so it runs only once before the deferred Destroy removes the object.
    /// </summary>
    private bool puzzleSolved = false;
    public InteractableObject owningObject; // дверь, к которой привязан этот пазл

    void Start()
    {
        pipeSelector = GetComponentInChildren<PipeSelector>();
        GlobalFunctionInvoker.Instance.isPipePuzzleActive = true;

        // Блокируем движение игрока
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            PlayerController pc = player.GetComponent<PlayerController>();
            if (pc != null)
                pc.canMove = false;
        }

        InventoryManager.Instance.canOpenInventory = false;
        GlobalFunctionInvoker.Instance.canRecharge = false;
    }

    void Update()
    {
        if (puzzleSolved) return;

        // Быстрый выход из пазла по нажатию Q
        if (Keyboard.current.qKey.wasPressedThisFrame)
        {
            // Exiting does not return, so the connection check below is still evaluated this
            // frame.
            ExitPuzzle();
        }

        // Проверка, выиграл ли игрок пазл
        if (pipeSelector != null && pipeSelector.HasWon() && !puzzleSolved)
        {
            puzzleSolved = true;
            GlobalFunctionInvoker.Instance.pipesPuzzle2Solved = true;
            Debug.Log("Pipe puzzle solved!");

            // The object is only removed at the end of the frame, which lets the remaining unlock
            // steps finish first.
            Destroy(gameObject);
            GlobalFunctionInvoker.Instance.isPipePuzzleActive = false;

            // Разблокируем движение игрока
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player != null)
            {
                PlayerController pc = player.GetComponent<PlayerController>();
                if (pc != null)
                    pc.canMove = true;

                // The prompt is found by this exact child name on the player and is skipped if it
                // is not there.
                Transform interactPrompt = player.transform.Find("ObjectInteractPrompt");
                if (interactPrompt != null) interactPrompt.gameObject.SetActive(true);
            }

            InventoryManager.Instance.canOpenInventory = true;
            GlobalFunctionInvoker.Instance.canRecharge = true;

            // Если пазл привязан к InteractableObject, проверяем и обновляем его состояние
            if (owningObject != null)
            {
                // Only checks that owningObject is set; GlobalFunctionInvoker decides what
                // swapping the doors does.
                GlobalFunctionInvoker.Instance.TryToSwapDoors2();
            }
        }
    }

    private void ExitPuzzle()
    {
        Debug.Log("Exiting pipe puzzle...");
        Destroy(gameObject);
        GlobalFunctionInvoker.Instance.isPipePuzzleActive = false;

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            PlayerController pc = player.GetComponent<PlayerController>();
            if (pc != null)
                pc.canMove = true;

            Transform interactPrompt = player.transform.Find("ObjectInteractPrompt");
            if (interactPrompt != null) interactPrompt.gameObject.SetActive(true);
        }
        
        InventoryManager.Instance.canOpenInventory = true;
        GlobalFunctionInvoker.Instance.canRecharge = true;
    }

    public void ResumePuzzle()
    {
        // The PipeSelector reference is not refreshed here; the one found in Start is kept.
        gameObject.SetActive(true);
        GlobalFunctionInvoker.Instance.isPipePuzzleActive = true;

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            PlayerController pc = player.GetComponent<PlayerController>();
            if (pc != null) pc.canMove = false;
        }
        InventoryManager.Instance.canOpenInventory = false;
        GlobalFunctionInvoker.Instance.canRecharge = false;
    }
}
