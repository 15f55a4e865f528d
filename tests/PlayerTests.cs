/*
 * Exercises the player and the dialogue box in small built rooms: walking, spawning, doors and
 * hallways, talking, typed lines and ">" commands, choices, hints, items and checkpoints, the
 * inventory, and desk and card sorting. Most tests call a builder such as Room, DoorRoom, Talker,
 * Ivan or Cards, which registers a scene made from Scenes.BuildRoomBase plus a few objects and
 * loads it. The test then holds or taps keys through Engine and checks shared singletons through
 * the short aliases; Show puts lines straight into TextboxManager.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerTests : GameTest
{
    static TextboxManager Box => TextboxManager.Instance;
    static InventoryManager Inv => InventoryManager.Instance;
    static GlobalFunctionInvoker G => GlobalFunctionInvoker.Instance;
    static string Text => Box.textDisplay.text;
    static float X => Player.transform.position.x;
    /// <summary>
    /// Compares the whole position, z included.
    /// </summary>
    static bool At(float x, float y) => Player.transform.position == new Vector3(x, y, 0);
    static void Show(params string[] lines) => Box.ShowText(lines);
    /// <summary>
    /// The 0.3 s after the tap gives the box or a door time to act before the next check.
    /// </summary>
    static void E() { Engine.Tap(Key.E); Engine.Run(0.3f); }
    /// <summary>
    /// Transform.Find also returns inactive children, so a hidden prompt can be looked up and
    /// tested with activeSelf.
    /// </summary>
    static GameObject Prompt(string name) => Player.transform.Find(name).gameObject;
    /// <summary>
    /// GameObject.Find sees only active objects and follows "Parent/Child" paths, so this throws
    /// for an inactive or absent object.
    /// </summary>
    static int Order(string path) => GameObject.Find(path).GetComponent<SpriteRenderer>().sortingOrder;

    /// <summary>
    /// Registers a scene under this name, built as the base room plus the additions, then loads it.
    /// </summary>
    static void Room(string name, System.Action add) => Load(name, () => { Scenes.BuildRoomBase(); add(); });

    static T Trigger<T>(string name, float x, float y) where T : Component
    {
        var c = Scenes.Add<T>(name, null, x, y);
        Scenes.Box(c.gameObject, 0.6f, 0.6f, true);
        return c;
    }

    static void DoorRoom() => Room("Doors", () =>
    {
        // The door sits 2 units below the origin and leads to the main room's fromSolitaire point.
        var door = Trigger<Door>("Door", 0, -2);
        door.targetSceneName = Scenes.Room;
        door.spawnPointID = "fromSolitaire";
    });

    static void Hallway(float y, string spawn)
    {
        var hall = Trigger<Hallway>("Hallway", 0, y);
        hall.targetSceneName = Scenes.Room;
        hall.spawnPointID = spawn;
    }

    static void Talker(params string[] lines) => Room("Talk", () =>
    {
        var talker = Trigger<InteractableObject>("Talker", 0, -1);
        talker.interactionID = "talker";
        // Lines carry a "[n]" visit index; the talking test expects visit n to show line n and
        // later visits to repeat the last.
        talker.dialogueLines = lines;
    });

    static Animator Ivan()
    {
        Room("Ivan", () =>
        {
            var ivan = Scenes.Add<Animator>("Ivan", null, 0, 1).gameObject;
            ivan.AddComponent<IvanController>();
            ivan.AddComponent<PersistentNPC>().uniqueID = "IvanCutsceneCorridor";
        });
        // GameObject.Find gives null when Ivan is absent or inactive, and ?. passes that null on
        // instead of throwing.
        return GameObject.Find("Ivan")?.GetComponent<Animator>();
    }

    static SpriteRenderer Card(string name, Transform parent, int order = 0)
    {
        var card = Scenes.Add<SpriteRenderer>(name, parent, 0, 0.5f);
        card.gameObject.AddComponent<CardChars>().isInHand = name == "Hand";
        card.gameObject.AddComponent<CardDynamicSorting>();
        card.sortingOrder = order;
        return card;
    }

    static void Cards() => Room("Cards", () =>
    {
        // Desk at y 1.5 sorts its own renderer; Table and Hand sit at y 0.5, while Piled under
        // Foundation1 and the UIPrompt-tagged card start at order 7.
        var desk = Scenes.Add<DeskSortingAnchor>("Desk", null, 0, 1.5f);
        desk.targetRenderer = desk.gameObject.AddComponent<SpriteRenderer>();
        Card("Table", null);
        Card("Hand", null);
        Card("Piled", Scenes.Obj("Foundation1").transform, 7);
        Card("Prompt", null, 7).tag = "UIPrompt";
    });

    [Fact]
    public void HeldKeysWalkThePlayerUpToAWallThenItBlinks()
    {
        // A fixed seed makes the random blink timing repeatable.
        Random.InitState(1);
        Load(Scenes.Room);
        var anim = Player.GetComponent<Animator>();
        var steps = Player.GetComponent<AudioSource>();
        // One second of D reaches x ≈ 0.7 with walk speed 1 and footsteps playing; a frame after
        // release speed is 0, HorizontalIdle stays 1 for facing right, and the steps stop.
        Engine.Run(1, Key.D);
        Assert.Equal(0.7f, X, 3);
        Assert.Equal(1f, anim.GetFloat("Speed"));
        Assert.True(steps.isPlaying);
        Engine.Frame();
        Assert.Equal(0f, anim.GetFloat("Speed"));
        Assert.Equal(1f, anim.GetFloat("HorizontalIdle"));
        Assert.False(steps.isPlaying);
        // A wall stops the climb between y 2 and 2.1; the blink then comes after at least 50 still
        // frames and within the 1000-frame cap.
        Engine.Hold(4.6f, Key.UpArrow);
        Assert.InRange(Player.transform.position.y, 2f, 2.1f);
        int still = 0;
        while (!anim.GetBool("isBlinking") && still < 1000) { Engine.Frame(); still++; }
        Assert.InRange(still, 50, 999);
    }

    [Fact]
    public void ThePlayerStandsStillWhileTheBoxIsOpenOrAScreamerPlays()
    {
        Load(Scenes.Room);
        // While the box is open D does nothing; after it closes, half a second of D passes x 0.3,
        // and the screamer flag freezes that x.
        Show("Ок");
        Engine.Hold(0.5f, Key.D);
        Assert.Equal(0f, X);
        E();
        Engine.Run(0.5f, Key.D);
        float x = X;
        G.isScreamerPlaying = true;
        Engine.Hold(0.5f, Key.D);
        Assert.True(x > 0.3f);
        Assert.Equal(x, X);
    }

    [Fact]
    public void ThePlayerSpawnsAtTheNamedPointWithTheCameraOnIt()
    {
        // A known id places the player and the camera, at z −10, on its point; an unknown id
        // leaves the player at the origin.
        SpawnManager.Instance.spawnPointID = "fromSolitaire";
        Load(Scenes.Room);
        Assert.True(At(1.5f, 0.3f));
        Assert.True(Camera.main.transform.position == new Vector3(1.5f, 0.3f, -10));
        SpawnManager.Instance.spawnPointID = "nowhere";
        Load(Scenes.Room);
        Assert.True(At(0, 0));
    }

    [Fact]
    public void EInADoorwayLoadsItsSceneAtItsSpawnPoint()
    {
        DoorRoom();
        var prompt = Prompt("DoorInteractPrompt");
        // Standing on the door shows its prompt; E away from it does nothing, while E on it
        // reaches the main room within 1.2 s.
        Engine.Hold(1, Key.S);
        Assert.True(prompt.activeSelf);
        Engine.Hold(1, Key.W);
        Assert.False(prompt.activeSelf);
        Engine.Tap(Key.E);
        Engine.Run(1.2f);
        Assert.Equal("Doors", ActiveScene);
        Engine.Hold(1, Key.S);
        Engine.Tap(Key.E);
        Engine.Run(1.2f);
        Assert.Equal(Scenes.Room, ActiveScene);
        Assert.True(At(1.5f, 0.3f));
    }

    [Fact]
    public void ADoorIgnoresEWhileTheBoxOrInventoryIsOpenOrAScreamerPlays()
    {
        DoorRoom();
        // With the box open, the two E taps finish and close the line without using the door; E is
        // also ignored while the inventory is open or the screamer flag is set.
        Engine.Hold(1, Key.S);
        Show("Ок");
        E();
        E();
        Assert.False(Box.IsOpen());
        Engine.Tap(Key.I);
        Engine.Tap(Key.E);
        Engine.Tap(Key.I);
        G.isScreamerPlaying = true;
        Engine.Tap(Key.E);
        Engine.Run(1.2f);
        Assert.Equal("Doors", ActiveScene);
        G.isScreamerPlaying = false;
        Engine.Tap(Key.E);
        Engine.Run(1.2f);
        Assert.Equal(Scenes.Room, ActiveScene);
    }

    [Fact]
    public void WalkingIntoAHallwayLoadsItsTargetOnce()
    {
        Room("Hall", () => Hallway(-2, "fromSolitaire"));
        int loads = 0;
        // Counting sceneLoaded shows one load in the 2.2 s after the player walks in.
        SceneManager.sceneLoaded += (scene, mode) => loads++;
        Engine.Hold(1, Key.S);
        Assert.True(Player.transform.position.y > -1.6f);
        Engine.Run(2.2f);
        Assert.Equal(Scenes.Room, ActiveScene);
        Assert.Equal(1, loads);
        Assert.True(At(1.5f, 0.3f));
    }

    [Fact]
    public void AHallwayWaitsForAFadeOrAScreamerToEnd()
    {
        // Hall is active by 1.8 s and its hallway fires by 3.2 s; with the screamer flag set it
        // waits 2 s, then fires within 1.1 s once cleared.
        Engine.RegisterScene("Hall", () => { Scenes.BuildRoomBase(); Hallway(-1, "fromIntro"); });
        ScreenFader.Instance.FadeAndLoadScene("Hall");
        Engine.Run(1.8f);
        Assert.Equal("Hall", ActiveScene);
        Engine.Run(1.4f);
        Assert.Equal(Scenes.Room, ActiveScene);
        Engine.Run(1.2f);
        G.isScreamerPlaying = true;
        Load("Hall");
        Engine.Run(2);
        Assert.Equal("Hall", ActiveScene);
        G.isScreamerPlaying = false;
        Engine.Run(1.1f);
        Assert.Equal(Scenes.Room, ActiveScene);
    }

    [Fact]
    public void TalkingShowsTheLinesForEachVisit()
    {
        Talker("[0] A", "[1] B", "[2] C");
        var prompt = Prompt("ObjectInteractPrompt");
        // Each visit shows the next line and hides the prompt while the box is open; the fourth
        // visit repeats "C", and so does the first after reloading, so the count survives the
        // load.
        foreach (var line in new[] { "A", "B", "C", "C" })
        {
            Assert.True(prompt.activeSelf);
            E();
            Assert.Equal(line, Text);
            Assert.False(prompt.activeSelf);
            E();
            Assert.False(Box.IsOpen());
        }
        Load("Talk");
        E();
        Assert.Equal("C", Text);
    }

    [Fact]
    public void TalkingIsBlockedByScreamersPuzzlesAndTheInventory()
    {
        // Each blocker keeps E from opening the box; a line with no "[n]" index shows "...".
        Talker("Без номера");
        void Blocked() { Engine.Tap(Key.E); Assert.False(Box.IsOpen()); }
        G.isScreamerPlaying = true;
        Blocked();
        G.isScreamerPlaying = false;
        G.isPipePuzzleActive = true;
        Blocked();
        G.isPipePuzzleActive = false;
        Engine.Tap(Key.I);
        Blocked();
        Engine.Tap(Key.I);
        E();
        Assert.Equal("...", Text);
    }

    [Fact]
    public void TheBoxTypesLinesWithTheSpeakersSound()
    {
        Load(Scenes.Room);
        var sound = Box.GetComponent<AudioSource>();
        // A trailing "{name}" sets the speaker label and voice; the line is still typing at 0.2 s
        // and the player is frozen. E completes it, the next line without a speaker hides the
        // speaker box and returns to the "type" sound, and the last E frees the player.
        Show("Раз два {Иван}", "Да");
        Engine.Run(0.2f);
        Assert.Equal("Иван", Box.speakerDisplay.text);
        Assert.Equal("ivan_voice", sound.lastOneShot.name);
        Assert.NotEqual("Раз два", Text);
        Assert.False(Player.GetComponent<PlayerController>().canMove);
        E();
        Assert.Equal("Раз два", Text);
        E();
        Assert.Equal("Да", Text);
        Assert.False(Box.speakerBox.activeSelf);
        Assert.Equal("type", sound.lastOneShot.name);
        E();
        Assert.False(Box.IsOpen());
        Assert.True(Player.GetComponent<PlayerController>().canMove);
    }

    [Fact]
    public void FaceAndWaitCommandsTurnTheCharactersAndPause()
    {
        var ivan = Ivan();
        // FACEPLAYER and FACE turn the characters at once; after the tap WAIT 0.5 has the panel at
        // alpha 0 at 0.3 s and back at 1 by 0.6 s, with the next line typing.
        Show(">FACEPLAYER: left", ">FACE: Ivan up", ">WAIT: 0.5", "Ок");
        Assert.Equal(-1f, Player.GetComponent<Animator>().GetFloat("HorizontalIdle"));
        Assert.True(ivan.GetBool("IdleUp"));
        var panel = Box.textPanel.GetComponent<CanvasGroup>();
        Engine.Tap(Key.E);
        Engine.Run(0.3f);
        Assert.Equal(0f, panel.alpha);
        Engine.Run(0.3f);
        Assert.Equal(1f, panel.alpha);
        Assert.StartsWith("О", Text);
        Assert.True(Box.IsOpen());
    }

    [Fact]
    public void IvanWalksToThePointAndIsGoneForGood()
    {
        var ivan = Ivan();
        // Ivan starts at (0, 1) and is near x 0.5 at 0.5 s, about one unit per second; by 1.1 s he
        // is at (1, 1), stopped and deactivated, and a reload does not bring him back.
        Show(">ANIM: Ivan_WalkTo (1, 1)", "Ок");
        Engine.Run(0.5f);
        Assert.True(ivan.GetBool("WalkRight"));
        Assert.Equal(0.5f, ivan.transform.position.x, 1);
        Engine.Run(0.6f);
        Assert.True(ivan.transform.position == new Vector3(1, 1, 0));
        Assert.False(ivan.GetBool("WalkRight"));
        Assert.False(ivan.gameObject.activeSelf);
        Assert.StartsWith("О", Text);
        Assert.Null(Ivan());
    }

    [Fact]
    public void AChoicePlaysTheBranchPickedByDigit()
    {
        Load(Scenes.Room);
        // Digit2 plays only the ">2:" lines in order, the ADDITEM command included, then the
        // unprefixed line shared by all branches.
        Show(">Choice:Да|Нет", ">1:А", ">2:Б", ">2:>ADDITEM: key", "В");
        Assert.Contains("2. Нет", Text);
        Engine.Tap(Key.Digit2);
        Engine.Run(0.2f);
        Assert.Equal("Б", Text);
        E();
        Assert.Equal("В", Text);
        Assert.Equal("key", Inv.items.Single().id);
    }

    [Fact]
    public void BadCommandsAreSkippedAndAChoiceWithNoBranchCloses()
    {
        Load(Scenes.Room);
        // A HINT without quotes makes no hint, unknown or absent characters are logged, Digit3 is
        // ignored for two options, and choosing 2 with no ">2:" lines closes the box.
        Show(">HINT: без кавычек", ">FACE: Petya left", ">ANIM: Ivan_WalkTo (1, 1)", ">Choice:А|Б", ">1:В");
        Assert.Null(Object.FindObjectOfType<HintDisplay>());
        Assert.True(Logged("Character 'Petya' not found"));
        Assert.True(Logged("Ivan is not in the scene"));
        Assert.Contains("2. Б", Text);
        Engine.Tap(Key.Digit3);
        Assert.True(Box.IsOpen());
        Engine.Tap(Key.Digit2);
        Assert.False(Box.IsOpen());
    }

    [Fact]
    public void AHintSlidesInAndOutWhileTheBoxGoesOn()
    {
        Load(Scenes.Room);
        // The hint starts above y 100, slides to (0, −50) by 0.4 s and is destroyed by 1.8 s,
        // while the box types on.
        Show(">HINT: \"Жми R\" 1", "Ок");
        var hint = Object.FindObjectOfType<HintDisplay>();
        var rect = (RectTransform)hint.transform;
        Assert.Equal("Жми R", hint.hintText.text);
        Assert.True(rect.anchoredPosition.y > 100);
        Assert.Equal("О", Text);
        Engine.Run(0.4f);
        Assert.Equal(new Vector2(0, -50), rect.anchoredPosition);
        Engine.Run(1.4f);
        Assert.True(hint == null);
    }

    [Fact]
    public void ItemDocAndCheckpointCommands()
    {
        Load("Save", Scenes.BuildRoomBase);
        // Commands run in order; restoring the checkpoint from another scene returns to Save with
        // the flashlight back.
        Show(">ADDITEM: key", ">ADDITEM: flashlight", ">REMOVEITEM: key", ">ADDDOC: doc_eyes", ">ADDDOC: doc_pipes", ">REMOVEDOC: doc_eyes", ">CHECKPOINT");
        Assert.Equal("flashlight", Inv.items.Single().id);
        Assert.Equal("doc_pipes", Inv.documents.Single().id);
        Load(Scenes.Room);
        Inv.RemoveItemById("flashlight");
        CheckpointManager.Instance.RestoreCheckpoint();
        Engine.Run(1.1f);
        Assert.Equal("Save", ActiveScene);
        Assert.Equal("flashlight", Inv.items.Single().id);
    }

    [Fact]
    public void TheComputerLoadsSolitaireThenSleep()
    {
        Load(Scenes.Room);
        // Walking 2.2 s right and 1.9 s up reaches the computer; choice 1 loads Solitaire, and on
        // return Ivan speaks at fromSolitaire, where choice 2 queues a four-line cutscene leading
        // to Twisted and loads the black scene.
        Engine.Hold(2.2f, Key.D);
        Engine.Hold(1.9f, Key.W);
        E();
        E();
        Engine.Tap(Key.Digit1);
        Engine.Run(1.1f);
        Assert.Equal(Scenes.Solitaire, ActiveScene);
        Load(Scenes.Room);
        Engine.Run(1);
        Assert.True(At(1.5f, 0.3f));
        E();
        Assert.Equal("Иван", Box.speakerDisplay.text);
        E();
        Engine.Tap(Key.Digit2);
        var story = NarrativeStateManager.Instance;
        Assert.Equal(Scenes.Twisted, story.nextSceneAfterCutscene);
        Assert.Equal(StoryPhase.PostSolitaire, story.nextPhaseAfterCutscene);
        Assert.Equal(4, story.nextCutsceneLines.Length);
        Engine.Run(1.1f);
        Assert.Equal(Scenes.Black, ActiveScene);
    }

    [Fact]
    public void ObjectLinesCallTheObjectsActions()
    {
        Room("Nicolas", () =>
        {
            var nicolas = Trigger<InteractableObject>("Nicolas", 0, -1);
            nicolas.interactionID = "nicolas";
            // Every command has visit index 0 and HideNote has 1; EndDialogue closes the box
            // before the last line shows.
            nicolas.dialogueLines = new[] { ">ShowNote", ">SetSecret", ">NicolasGiggle", ">NicolasIdle", ">NicolasFistSlam",
                ">NicolasHeadSlam", ">NicolasShoulderShake", ">EndDialogue", "Скрыто" }.Select(l => "[0] " + l).Append("[1] >HideNote").ToArray();
            nicolas.gameObject.AddComponent<Nicolas>();
            nicolas.gameObject.AddComponent<Animator>();
            var note = Scenes.Add<SpriteRenderer>("Note");
            note.tag = "Note";
            // The note starts clear so ShowNote's alpha of 1 can be checked.
            note.color = Color.clear;
        });
        var note = GameObject.FindGameObjectWithTag("Note").GetComponent<SpriteRenderer>();
        var anim = GameObject.Find("Nicolas").GetComponent<Animator>();
        E();
        Assert.Equal(1f, note.color.a);
        Assert.True(G.secretRoute);
        foreach (var move in new[] { "Giggle", "Idle", "FistSlam", "HeadSlam", "ShoulderShake" })
            Assert.True(anim.GetBool(move));
        Assert.False(Box.IsOpen());
        E();
        Assert.Equal(0f, note.color.a);
    }

    [Fact]
    public void CutsceneLinesSwitchTheWorld()
    {
        Room("World", () =>
        {
            var pair = Scenes.Add<triggers>("Triggers");
            (pair.fakeTrigger, pair.Corridor3Trigger) = (Scenes.Obj("Fake"), Scenes.Obj("Corridor3"));
            var doors = Scenes.Add<Objects>("Objects");
            (doors.object1, doors.object2) = (Scenes.Obj("Door1"), Scenes.Obj("Door2"));
            Scenes.Add<SpriteRenderer>("Note").tag = "Note";
        });
        var t = Object.FindObjectOfType<triggers>();
        var o = Object.FindObjectOfType<Objects>();
        void Cue(string command, GameObject on, GameObject off)
        {
            Show(">" + command);
            Engine.Frame();
            Assert.True(on.activeSelf);
            Assert.False(off.activeSelf);
        }
        // Each cue turns one object of a pair on and the other off; TryToSwapDoors2 is checked
        // with pipesPuzzle2Solved set, and seed 0 fixes TryToChangeToPeter's outcome.
        Cue("ChangeTriggersInCorridor2Fake", t.Corridor3Trigger, t.fakeTrigger);
        Cue("ChangeTriggersInCorridor2Real", t.fakeTrigger, t.Corridor3Trigger);
        Cue("OpenBossDoor", o.object2, o.object1);
        Cue("TryToSwapDoors1", o.object1, o.object2);
        G.pipesPuzzle2Solved = true;
        Cue("TryToSwapDoors2", o.object2, o.object1);
        Random.InitState(0);
        Cue("TryToChangeToPeter", o.object1, o.object2);
        Show(">HideNote");
        Engine.Frame();
        Assert.Equal(0f, GameObject.Find("Note").GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void TheInventoryOpensWithTabsAListAndDescriptions()
    {
        Load(Scenes.Room);
        Inv.AddItemById("key");
        Inv.AddItemById("flashlight");
        Engine.Tap(Key.I);
        Assert.True(Inv.inventoryPanel.activeSelf);
        var hint = Object.FindObjectOfType<HintDisplay>();
        Assert.Contains("Q и E", hint.hintText.text);
        // D and RightArrow pick the items and documents tabs, shown in yellow; A returns, E shows
        // the first description, and S and W step through the list.
        Engine.Tap(Key.D);
        Assert.Equal(Color.yellow, Inv.itemsTabLabel.color);
        Inv.AddDocById("doc_eyes");
        Engine.Tap(Key.RightArrow);
        Assert.Equal(Color.yellow, Inv.docsTabLabel.color);
        Engine.Tap(Key.A);
        Engine.Tap(Key.E);
        Assert.StartsWith("Старый", Inv.descriptionText.text);
        Engine.Hold(0.5f, Key.S);
        Assert.StartsWith("Маленький", Inv.descriptionText.text);
        Assert.True(At(0, -1));
        Engine.Tap(Key.W);
        Assert.StartsWith("Старый", Inv.descriptionText.text);
        // The first Q only clears the description; the second closes the inventory, and reopening
        // reuses the same HintDisplay.
        Engine.Tap(Key.Q);
        Assert.True(Inv.isOpen);
        Assert.Equal("", Inv.descriptionText.text);
        Engine.Tap(Key.Q);
        Assert.False(Inv.isOpen);
        Engine.Tap(Key.I);
        Assert.Same(hint, Object.FindObjectOfType<HintDisplay>());
    }

    [Fact]
    public void TheInventoryStaysShutWhenBlockedAndIgnoresBadIds()
    {
        Load(Scenes.Room);
        void Shut() { Engine.Tap(Key.I); Assert.False(Inv.isOpen); }
        G.isScreamerPlaying = true;
        Shut();
        G.isScreamerPlaying = false;
        G.isPipePuzzleActive = true;
        Shut();
        G.isPipePuzzleActive = false;
        Engine.Tap(Key.I);
        // Opening the box closes the inventory and keeps it shut; duplicates, unknown ids and an
        // item id given as a document are dropped, and both lists end up alphabetical rather than
        // in the order added.
        Show(">ADDITEM: note", ">ADDITEM: key", ">ADDITEM: key", ">ADDITEM: nope", ">ADDDOC: doc_pipes", ">ADDDOC: doc_eyes", ">ADDDOC: key", "Ок");
        Assert.False(Inv.isOpen);
        Shut();
        Assert.Equal(new[] { "key", "note" }, Inv.items.Select(i => i.id));
        Assert.Equal(new[] { "doc_eyes", "doc_pipes" }, Inv.documents.Select(i => i.id));
        E();
        E();
        Assert.False(Box.IsOpen());
        ScreenFader.Instance.FadeAndLoadScene(Scenes.Room);
        Shut();
    }

    [Fact]
    public void DeskAndCardsSortByHeight()
    {
        Cards();
        // Order is −100 times the height: y 1.5 gives −150, y 0.5 gives −50, and the desk moved to
        // −0.5 gives 50 after a frame.
        Assert.Equal(-150, Order("Desk"));
        Assert.Equal(-50, Order("Table"));
        GameObject.Find("Desk").transform.position = new Vector3(0, -0.5f, 0);
        Engine.Frame();
        Assert.Equal(50, Order("Desk"));
    }

    [Fact]
    public void CardsInHandDrawOnTopAndPileOrPromptCardsKeepTheirOrder()
    {
        Cards();
        // 9950 is the −50 height order of y 0.5 plus 10000; the piled and UIPrompt cards keep
        // their 7.
        Assert.Equal(9950, Order("Hand"));
        Assert.Equal(7, Order("Foundation1/Piled"));
        Assert.Equal(7, Order("Prompt"));
    }
}
