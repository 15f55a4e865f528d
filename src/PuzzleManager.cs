using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent singleton for the looping hallway: the directions walked are checked against
/// correctSequence.
/// </summary>
public class PuzzleManager : MonoBehaviour
{
    public static PuzzleManager Instance;

    public List<string> correctSequence = new List<string>();
    public List<string> playerInput = new List<string>();
    public bool puzzleSolved;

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

    public void RegisterDirection(string direction)
    {
        playerInput.Add(direction);

        int step = playerInput.Count - 1;
        if (step >= correctSequence.Count || correctSequence[step] != direction)
        {
            // A wrong turn starts the count over; the turn itself may be the first step.
            playerInput.Clear();
            if (correctSequence.Count > 0 && correctSequence[0] == direction)
                playerInput.Add(direction);
        }

        if (playerInput.Count == correctSequence.Count)
            puzzleSolved = true;
    }
}
