/*
 * A hallway trigger that sends the player to another scene. Entering it sets a pending flag, and
 * Update waits while a screamer plays or a fade is running before acting. It then freezes the
 * player and records this hallway's direction with the puzzle manager. It sets the story phase
 * from whether the puzzle is now solved, stores the spawn point and starts the fade-and-load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PuzzleHallway : MonoBehaviour
{
    public string targetSceneName;
    public string spawnPointID;
    public string direction;

    private bool playerInRange = false;
    private bool isWaitingToTransition = false;
    public GameObject player;

    void Update()
    {
        // While the screamer plays, a pending transition is only held: the flag stays set, and it
        // resumes afterwards.
        if (GlobalFunctionInvoker.Instance.isScreamerPlaying)
            return;

        if (isWaitingToTransition)
        {
            Debug.Log("[PuzzleHallway] Waiting to transition...");

            if (ScreenFader.Instance == null)
            {
                Debug.LogError("[PuzzleHallway] ScreenFader.Instance is null!");
                return;
            }

            // Waiting matters because FadeAndLoadScene returns without doing anything while
            // isFading is true, so starting earlier would lose the transition.
            if (!ScreenFader.Instance.isFading)
            {
                Debug.Log("[PuzzleHallway] ScreenFader is ready, starting transition.");
                TriggerPuzzleTransition();
                isWaitingToTransition = false;
            }
            else
            {
                Debug.Log("[PuzzleHallway] ScreenFader is still fading...");
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            Debug.Log("[PuzzleHallway] Player entered trigger.");
            playerInRange = true;
            // Leaving the trigger does not clear this flag, so once it is entered, the transition
            // still happens.
            isWaitingToTransition = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            Debug.Log("[PuzzleHallway] Player exited trigger.");
            playerInRange = false;
        }
    }

    void TriggerPuzzleTransition()
    {
        Debug.Log("[PuzzleHallway] Triggering puzzle logic and scene transition.");

        if (player == null)
        {
            // If no player was assigned, it is looked up by tag and kept for later calls.
            player = GameObject.FindGameObjectWithTag("Player");
        }

        if (player != null)
        {
            PlayerController playerController = player.GetComponent<PlayerController>();
            if (playerController != null)
            {
                playerController.canMove = false;
                Debug.Log("[PuzzleHallway] Player movement disabled.");
            }
        }

        // The direction is registered before puzzleSolved is read, so the phase choice sees any
        // change this registration makes.
        PuzzleManager.Instance.RegisterDirection(direction);

        if (PuzzleManager.Instance.puzzleSolved)
        {
            NarrativeStateManager.Instance.SetPhase(StoryPhase.LoopingPuzzleSolved);
            Debug.Log("[PuzzleHallway] Puzzle solved.");
        }
        else
        {
            NarrativeStateManager.Instance.SetPhase(StoryPhase.TwistedRoam);
            Debug.Log("[PuzzleHallway] Puzzle not solved.");
        }

        // The spawn point is stored before the load begins, so it is already set when the next
        // scene starts.
        SpawnManager.Instance.spawnPointID = spawnPointID;
        ScreenFader.Instance.FadeAndLoadScene(targetSceneName);
    }
}
