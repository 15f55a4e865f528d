using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class PuzzleTests : GameTest
{
    static GlobalFunctionInvoker Invoker => GlobalFunctionInvoker.Instance;
    static bool Frozen => !Player.GetComponent<PlayerController>().canMove;
    /// <summary>
    /// The state an open pipe puzzle puts the game in: player frozen, the puzzle flag set, recharge
    /// and the inventory both disabled.
    /// </summary>
    static bool Locked => Frozen && Invoker.isPipePuzzleActive && !Invoker.canRecharge && !InventoryManager.Instance.canOpenInventory;
    /// <summary>
    /// Counts as open only when the open door shows and the closed one is hidden.
    /// </summary>
    static bool Opened(Objects doors) => doors.object2.activeSelf && !doors.object1.activeSelf;

    static Objects Doors()
    {
        var doors = Scenes.Add<Objects>("Doors");
        doors.object1 = Scenes.Obj("Door");
        doors.object2 = Scenes.Obj("OpenDoor");
        // The open door starts hidden, so Opened is false until a puzzle or code swaps the pair.
        doors.object2.SetActive(false);
        return doors;
    }

    static void Keys(params Key[] keys)
    {
        foreach (var key in keys) Engine.Tap(key);
    }

    static void Hallway(string direction, float x)
    {
        // Triggers sit at x = ±0.5, either side of the spawn at (0, 0.5), and each reloads Hall at
        // that spawn.
        var hallway = Scenes.Add<PuzzleHallway>("Hallway", null, x, 0);
        Scenes.Box(hallway.gameObject, 0.2f, 3, true);
        (hallway.direction, hallway.targetSceneName, hallway.spawnPointID) = (direction, "Hall", "hall");
    }

    [Fact]
    public void LoopingHallwayCountsTurnsInOrder()
    {
        Engine.RegisterScene("Hall", () =>
        {
            Scenes.BuildRoomBase();
            Scenes.Add<SpawnPoint>("SpawnHall", null, 0, 0.5f).spawnID = "hall";
            Hallway("left", -0.5f);
            Hallway("right", 0.5f);
        });
        ScreenFader.Instance.FadeAndLoadScene("Hall");
        Engine.Run(1.1f);
        // Only the last turn of the whole sequence sets LoopingPuzzleSolved; every earlier turn
        // leaves the phase at TwistedRoam.
        const string turns = "LLLRLLLLRL";
        for (int i = 0; i < turns.Length; i++)
        {
            Engine.Hold(0.4f, turns[i] == 'L' ? Key.A : Key.D);
            // The player can still move while walking into the trigger; the freeze comes with the
            // fade.
            Assert.False(Frozen);
            Engine.Run(1f);
            Assert.True(Frozen);
            // 1 s plus 0.64 s covers the fade and reload, after which the player stands back at
            // the spawn.
            Engine.Run(0.64f);
            Assert.Equal(new Vector3(0, 0.5f, 0), Player.transform.position);
            Assert.Equal(i == turns.Length - 1 ? StoryPhase.LoopingPuzzleSolved : StoryPhase.TwistedRoam,
                NarrativeStateManager.Instance.currentPhase);
        }
    }

    // A valve by the player's spawn whose line opens the puzzle, and the door pair it swaps.
    static Objects PipeRoom(int puzzle)
    {
        Objects doors = null;
        Load("Pipes", () =>
        {
            Scenes.BuildRoomBase();
            var valve = Scenes.Add<InteractableObject>("Valve", null, 0, -0.7f);
            Scenes.Box(valve.gameObject, 0.6f, 0.6f, true);
            valve.interactionID = "valve";
            valve.dialogueLines = new[] { $"[0] >HandlePipePuzzle{puzzle}" };
            doors = Doors();
        });
        // Walks up to the valve; a camera centre on the 0.25 grid puts every pipe on a rounding tie.
        Engine.Hold(0.1f, Key.W);
        Keys(Key.E);
        return doors;
    }

    [Fact]
    public void PipePuzzle1SolvesAndSwapsTheDoors()
    {
        var doors = PipeRoom(1);
        var puzzle = Object.FindObjectOfType<PipePuzzleManager>();
        Assert.True(puzzle != null && Locked);
        // The selector sounds on cursor moves only.
        var selectorSound = puzzle.GetComponentInChildren<PipeSelector>().Selector;
        Assert.False(selectorSound.isPlaying);
        Keys(Key.D);
        Assert.True(selectorSound.isPlaying);
        Keys(Key.S, Key.E, Key.E, Key.S, Key.E);
        // One input short of the solution, the puzzle stays open and the flag unset.
        Assert.True(puzzle != null && Locked && !Invoker.pipesPuzzle1Solved);
        // E presses inside the puzzle do not count as further valve interactions.
        Assert.Equal(1, InteractionTracker.Instance.GetCount("valve"));
        Keys(Key.E);
        Assert.True(puzzle == null && Invoker.pipesPuzzle1Solved && Opened(doors));
        Assert.True(!Frozen && !Invoker.isPipePuzzleActive && Invoker.canRecharge && InventoryManager.Instance.canOpenInventory);
        // Once solved, E at the valve neither reopens the puzzle nor freezes the player.
        Keys(Key.E);
        Assert.Null(Object.FindObjectOfType<PipePuzzleManager>());
        Assert.False(Frozen);
    }

    [Fact]
    public void PipePuzzle2QuitsFollowsClampsAndKeepsItsEnds()
    {
        var doors = PipeRoom(2);
        // Q leaves unsolved and restores the same unlocked state that solving does.
        Keys(Key.Q);
        Assert.True(Object.FindObjectOfType<PipePuzzleManager2>() == null && !Invoker.pipesPuzzle2Solved && !Opened(doors));
        Assert.True(!Frozen && !Invoker.isPipePuzzleActive && Invoker.canRecharge && InventoryManager.Instance.canOpenInventory);
        Keys(Key.E);
        var puzzle = Object.FindObjectOfType<PipePuzzleManager2>();
        Camera.main.transform.position = new Vector3(1, 1, -10);
        Engine.Frame();
        // The puzzle follows the camera at a 0.375 offset in y: a camera at (1, 1) puts it at (1,
        // 1.375, 0).
        Assert.Equal(new Vector3(1, 1.375f, 0), puzzle.transform.position);
        // Clamped at each edge; E on the start and end pipes does nothing.
        Keys(Key.W, Key.UpArrow, Key.A, Key.LeftArrow, Key.S, Key.E, Key.S, Key.D, Key.D, Key.D, Key.E, Key.S);
        Keys(Key.LeftArrow, Key.E, Key.E, Key.UpArrow, Key.E, Key.E);
        // Solving puzzle 2 leaves puzzle 1's flag untouched.
        Assert.True(puzzle == null && Invoker.pipesPuzzle2Solved && !Invoker.pipesPuzzle1Solved && Opened(doors));
    }

    [Fact]
    public void SecretCodeOpensTheBossDoorOnce()
    {
        Objects doors = null;
        Load("Boss", () =>
        {
            Scenes.BuildRoomBase();
            Scenes.Add<SecretCodeManager>("SecretCode");
            doors = Doors();
        });
        Keys(Key.A, Key.X, Key.X, Key.F, Key.Digit1, Key.C, Key.Y, Key.UpArrow, Key.J, Key.X);
        // Before the final B the doors stay shut.
        Assert.False(Opened(doors));
        Keys(Key.B);
        // The doors open after a delay shorter than 10 s, together with a textbox line.
        Engine.Run(10f);
        Assert.True(Opened(doors));
        Assert.Contains("щелчка", TextboxManager.Instance.textDisplay.text);
        Keys(Key.E);
        // With the door shut again, a further entry neither reopens it nor shows a line.
        doors.object1.SetActive(true);
        Keys(Key.X, Key.F, Key.C, Key.Y, Key.J, Key.X, Key.B);
        Assert.False(TextboxManager.Instance.IsOpen() || Opened(doors));
    }
}
