// The game's scenes, built in code as the engine would load them, with placeholder sprites and sounds.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Builds every scene of the game in code, each through a static builder registered with Engine
/// under one of the name constants. The menu builder creates the managers and the canvas that the
/// other scenes rely on. Room and twisted room share one base of camera, spawn points, spawner and
/// darkness. Prefabs are given to components as factories through Engine.Prefab. Sprites and sounds
/// are placeholders that carry only a name.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Room and Death equal the defaults that CardSelector.returnSceneName and
    /// EyeManager.deathSceneName carry, so renaming either constant means changing those fields
    /// too.
    /// </summary>
    public const string Menu = "Scene_MainMenu";
    public const string Intro = "Scene_Intro";
    public const string Black = "Scene_CutsceneBlack";
    public const string Room = "Scene_0_Main_Computer";
    public const string Solitaire = "Scene_0_Solitaire";
    public const string Twisted = "Scene_1_Main_Computer_Twisted";
    public const string Death = "Scene_Death";

    /// <summary>
    /// Pairs each scene name with the builder that makes its objects; Program calls this before
    /// Engine.Start, so the menu's builder is already known when the first scene loads.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(Menu, BuildMenu);
        Engine.RegisterScene(Intro, BuildIntro);
        Engine.RegisterScene(Black, BuildBlack);
        Engine.RegisterScene(Room, BuildRoom);
        Engine.RegisterScene(Solitaire, BuildSolitaire);
        Engine.RegisterScene(Twisted, BuildTwisted);
        Engine.RegisterScene(Death, BuildDeath);
    }

    /// <summary>
    /// SetParent with worldPositionStays false and then localPosition make x and y relative to the
    /// parent; with a null parent they are world coordinates. z is always 0.
    /// </summary>
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Each call makes a new GameObject, so two components added this way never share an object; to
    /// put a second component beside one, call AddComponent on its gameObject, as the builders
    /// below do.
    /// </summary>
    public static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component =>
        Obj(name, parent, x, y).AddComponent<T>();

    /// <summary>
    /// Triggers are used for interaction zones such as the computer, and solid boxes for the wall
    /// and the player's body.
    /// </summary>
    public static BoxCollider2D Box(GameObject go, float width, float height, bool trigger)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    static Sprite Sprite(string name) => new Sprite { name = name };
    static AudioClip Clip(string name) => new AudioClip { name = name };

    // ---- the menu, with the objects kept across scenes ----

    static void BuildMenu()
    {
        // The two pipe-puzzle prefabs are built by the same grid code and differ only in the
        // manager component on their root.
        var invoker = Add<GlobalFunctionInvoker>("GlobalFunctionInvoker");
        invoker.pipePuzzlePrefab1 = PipePuzzle<PipePuzzleManager>();
        invoker.pipePuzzlePrefab2 = PipePuzzle<PipePuzzleManager2>();

        var eyes = Add<EyeManager>("EyeManager");
        eyes.eyePrefab = Engine.Prefab(() => Add<SpriteRenderer>("Eye").gameObject);
        eyes.screamerPrefab = Engine.Prefab(() =>
        {
            var screamer = Add<SpriteRenderer>("Screamer");
            screamer.gameObject.AddComponent<EyeScreamer>();
            return screamer.gameObject;
        });
        // With these values, an eye comes every 3 seconds while the dark and a weak light last,
        // and the third eye reaches eyesToKill: about 9 seconds until the screamer starts.
        eyes.spawnInterval = 3f;
        eyes.eyesToKill = 3;

        Add<NarrativeStateManager>("NarrativeStateManager");
        Add<CheckpointManager>("CheckpointManager");
        Add<CutsceneTracker>("CutsceneTracker");
        Add<InteractionTracker>("InteractionTracker");
        Add<SpawnManager>("SpawnManager");
        // With RegisterDirection, walking left, left, left fails on the third step, where right is
        // expected; since that left is also the first step, the count restarts at one instead of
        // zero.
        Add<PuzzleManager>("PuzzleManager").correctSequence = new List<string> { "left", "left", "right", "left" };
        Add<GameManager>("GameManager");
        // The canvas is built in the menu scene, so TextboxManager.Instance and
        // InventoryManager.Instance already exist when Program's first Show reads them right after
        // Engine.Start.
        BuildCanvas();
        var music = Add<MusicManager>("MusicManager");
        // The music belongs only to the menu and the intro.
        music.allowedScenes = new[] { Menu, Intro };
        music.gameObject.AddComponent<AudioSource>().clip = Clip("menu_theme");

        var menu = Add<MainMenuController>("MainMenuController");
        // The buttons sit one unit below the centre, with Exit half a unit below Start. The same
        // object is handed to the logo as its buttonsContainer.
        var buttons = Obj("Buttons", null, 0, -1);
        menu.startRenderer = Add<SpriteRenderer>("Start", buttons.transform, 0, 0);
        menu.exitRenderer = Add<SpriteRenderer>("Exit", buttons.transform, 0, -0.5f);
        menu.startActiveSprite = Sprite("start_active");
        menu.startInactiveSprite = Sprite("start_inactive");
        menu.exitActiveSprite = Sprite("exit_active");
        menu.exitInactiveSprite = Sprite("exit_inactive");
        menu.SelectSound = menu.gameObject.AddComponent<AudioSource>();
        menu.TapSound = menu.gameObject.AddComponent<AudioSource>();
        var logo = Add<MainMenuIntro>("Logo", null, 0, 1);
        logo.logo = logo.transform;
        logo.buttonsContainer = buttons;
    }

    /// <summary>
    /// Program's Show reads the objects built here directly: the CanvasGroup on TextPanel,
    /// SpeakerBox's active state, both tab labels, and each slot's HighlightBorder. Removing or
    /// renaming any of them breaks that output.
    /// </summary>
    static void BuildCanvas()
    {
        var canvas = Add<Canvas>("Canvas");
        canvas.gameObject.AddComponent<CanvasPersistence>();
        var fader = canvas.gameObject.AddComponent<ScreenFader>();
        fader.fadeImage = Add<Image>("Fade", canvas.transform);
        // The fade image starts fully transparent, so it covers nothing until ScreenFader fades it
        // in.
        fader.fadeImage.color = Color.clear;

        var box = Add<TextboxManager>("Textbox", canvas.transform);
        box.textPanel = Obj("TextPanel", box.transform);
        box.textPanel.AddComponent<CanvasGroup>();
        box.textDisplay = Add<TextMeshProUGUI>("Text", box.textPanel.transform);
        box.speakerBox = Obj("SpeakerBox", box.textPanel.transform);
        box.speakerDisplay = Add<TextMeshProUGUI>("Speaker", box.speakerBox.transform);
        box.typingSoundClip = Clip("type");
        // The voice clip is found by speakerName, which matches the name written in braces in the
        // dialogue lines below.
        box.speakerSounds.Add(new TextboxManager.SpeakerSound { speakerName = "Иван", soundClip = Clip("ivan_voice") });
        box.hintPrefab = Engine.Prefab(() =>
        {
            // The hint is built with a RectTransform, since it lives in the UI. Show finds it with
            // FindObjectOfType<HintDisplay> and reads hintText.
            var hint = new GameObject("Hint", typeof(RectTransform)).AddComponent<HintDisplay>();
            hint.hintText = Add<TextMeshProUGUI>("HintText", hint.transform);
            return hint.gameObject;
        });

        var inventory = Add<InventoryManager>("Inventory", canvas.transform);
        inventory.inventoryPanel = Obj("InventoryPanel", inventory.transform);
        var panel = inventory.inventoryPanel.transform;
        inventory.itemsTabLabel = Add<TextMeshProUGUI>("ItemsTab", panel);
        inventory.itemsTabLabel.text = "Предметы";
        inventory.docsTabLabel = Add<TextMeshProUGUI>("DocsTab", panel);
        inventory.docsTabLabel.text = "Документы";
        inventory.itemListContent = Obj("Content", panel).transform;
        inventory.descriptionText = Add<TextMeshProUGUI>("Description", panel);
        // Show takes the slot's text with GetComponentInChildren and looks up "HighlightBorder" as
        // a child of that text, so this nesting and the name must stay as they are.
        inventory.itemSlotPrefab = Engine.Prefab(() =>
        {
            var slot = Obj("Slot");
            var text = Add<TextMeshProUGUI>("Text", slot.transform);
            Add<Image>("HighlightBorder", text.transform);
            return slot;
        });
        // Items and documents are kept in separate lists, one for each inventory tab.
        inventory.allItems = new List<InventoryManager.InventoryItemData>
        {
            Item("flashlight", "Фонарик", "Старый фонарик. R подзаряжает его."),
            Item("key", "Ключ", "Маленький ржавый ключ."),
            Item("note", "Записка", "Сложенный лист бумаги."),
        };
        inventory.allDocuments = new List<InventoryManager.InventoryItemData>
        {
            Item("doc_eyes", "О глазах", "Они приходят, когда свет слабеет."),
            Item("doc_pipes", "Схема труб", "Соедините начало с концом."),
        };
    }

    static InventoryManager.InventoryItemData Item(string id, string name, string description) =>
        new InventoryManager.InventoryItemData { id = id, name = name, description = description };

    // A 3 by 3 grid: start (0,1) opening right, two elbows to turn twice each, end (2,2) opening left.
    static GameObject PipePuzzle<TManager>() where TManager : Component => Engine.Prefab(() =>
    {
        const float cell = 0.25f;
        var root = Obj("PipePuzzle");
        root.AddComponent<TManager>();
        var follower = root.AddComponent<PuzzleFollower>();
        // The follower and the selector are each given the 3 by 3 size, and the two must agree.
        follower.gridSizeX = follower.gridSizeY = 3;
        var selector = Add<PipeSelector>("Selector", root.transform);
        selector.gridSizeX = selector.gridSizeY = 3;
        selector.cellSize = cell;
        selector.Rotate = selector.gameObject.AddComponent<AudioSource>();
        selector.Selector = selector.gameObject.AddComponent<AudioSource>();
        void Pipe(int x, int y, bool up, bool down, bool left, bool right, bool start = false, bool end = false)
        {
            // x steps right and y steps down by one cell from (-0.25, -0.25). For example, the end
            // cell (2, 2) lands at (0.25, -0.75).
            var pipe = Add<PipeData>($"Pipe{x}_{y}", root.transform, -0.25f + x * cell, -0.25f - y * cell);
            (pipe.up, pipe.down, pipe.left, pipe.right, pipe.isStart, pipe.isEnd) = (up, down, left, right, start, end);
        }
        // Only four of the nine cells get a pipe; the others stay empty.
        Pipe(0, 1, false, false, false, true, start: true);
        Pipe(1, 1, true, false, false, true);
        Pipe(1, 2, false, true, true, false);
        Pipe(2, 2, false, false, true, false, end: true);
        return root;
    });

    // ---- the story's scenes ----

    static void BuildIntro()
    {
        var intro = Add<IntroSceneAutoAdvance>("IntroSceneAutoAdvance");
        intro.skipPrompt = Add<TextMeshProUGUI>("SkipPrompt");
        intro.skipPrompt.text = "Нажмите E, чтобы продолжить";
    }

    static void BuildBlack()
    {
        // The fallback lines, next scene and phase are used when NarrativeStateManager has no
        // cutscene queued, that is, when its lines are null after ClearCutsceneData.
        var player = Add<AutoCutscenePlayer>("AutoCutscenePlayer");
        player.fallbackCutsceneLines = new[]
        {
            "Склад закрылся час назад. {Иван}",
            "Пора домой, к старому компьютеру.",
        };
        player.fallbackNextSceneName = Room;
        player.fallbackNextPhase = StoryPhase.FreeRoam;
    }

    // The room's frame: camera, spawn points, the player's spawner and the darkness.
    public static void BuildRoomBase()
    {
        // At z -10, the camera sees everything placed at z 0 by Obj.
        var camera = Add<Camera>("Main Camera", null, 0, 0);
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.gameObject.AddComponent<CinemachineCamera>();
        // The ID names the arrival point. The one from the solitaire stands just below the
        // computer at (1.5, 1).
        Add<SpawnPoint>("SpawnFromIntro", null, 0, -1).spawnID = "fromIntro";
        Add<SpawnPoint>("SpawnFromSolitaire", null, 1.5f, 0.3f).spawnID = "fromSolitaire";
        // The spawner is given the Player method as its factory, so the player is built fresh each
        // time a room loads.
        Add<PlayerSpawner>("PlayerSpawner").playerPrefab = Engine.Prefab(Player);
        Add<DarknessManager>("DarknessManager");
        Box(Obj("Wall", null, 0, 2.5f), 8, 0.5f, false);
    }

    /// <summary>
    /// The "Player" tag is what EyeManager's FindGameObjectWithTag looks for. The flashlight's mask
    /// starts disabled, the darkness overlay starts transparent and both prompts start inactive, so
    /// the room begins lit and without prompts.
    /// </summary>
    public static GameObject Player()
    {
        var player = Obj("Player");
        player.tag = "Player";
        player.AddComponent<PlayerController>().stepClip = Clip("step");
        player.AddComponent<Rigidbody2D>();
        Box(player, 0.3f, 0.3f, false);
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();
        player.AddComponent<PlayerInput>();
        var flashlight = Obj("Flashlight", player.transform);
        flashlight.AddComponent<SpriteMask>().enabled = false;
        flashlight.AddComponent<SpriteRenderer>();
        Add<SpriteRenderer>("Darkness", player.transform).color = new Color(0, 0, 0, 0);
        Obj("DoorInteractPrompt", player.transform).SetActive(false);
        Obj("ObjectInteractPrompt", player.transform).SetActive(false);
        return player;
    }

    static void BuildRoom()
    {
        BuildRoomBase();
        // The trigger box is 1.2 units square around (1.5, 1), so the player can reach it from
        // below the computer.
        var computer = Add<InteractableObject>("Computer", null, 1.5f, 1f);
        Box(computer.gameObject, 1.2f, 1.2f, true);
        computer.interactionID = "computer";
        computer.dialogueLines = new[]
        {
            "[0] Старый компьютер гудит. На экране пасьянс.",
            "[0] >Choice:Сыграть|Лечь спать",
            "[0] >1:>LoadSolitaire",
            "[0] >2:>LoadIntoSleepCutscene",
            "[1] Может, ещё партию? {Иван}",
            "[1] >Choice:Сыграть|Лечь спать",
            "[1] >1:>LoadSolitaire",
            "[1] >2:>LoadIntoSleepCutscene",
        };
    }

    /// <summary>
    /// The wake-up cutscene needs exactly PostSolitaire and afterwards moves the story to
    /// TwistedRoam, so after one showing the phase no longer matches and later loads skip it.
    /// </summary>
    static void BuildTwisted()
    {
        BuildRoomBase();
        var cutscene = Add<InSceneCutscenePlayer>("WakeUpCutscene");
        cutscene.cutsceneID = "twisted_wake";
        cutscene.requiredPhase = StoryPhase.PostSolitaire;
        cutscene.requireExactPhase = true;
        cutscene.changePhaseAfterCutscene = true;
        cutscene.nextPhase = StoryPhase.TwistedRoam;
        cutscene.cutsceneLines = new[]
        {
            ">CHECKPOINT",
            ">ToggleDarkness",
            ">ToggleFlashlight",
            "Темно. Фонарик почти сел. {Иван}",
            "Нажимайте R, чтобы подзарядить фонарик.",
        };
    }

    static void BuildSolitaire()
    {
        // Unlike the room, this camera has no CinemachineCamera.
        var camera = Add<Camera>("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        // CardSelector finds the "Foundations" object by name and takes its children in order as
        // piles 2 to 5, so the name and the four children must stay as they are.
        var foundations = Obj("Foundations", null, 0, 2);
        for (int i = 0; i < 4; i++) Obj($"Foundation{i + 1}", foundations.transform, i, 0);
        var stockAndWaste = Obj("StockAndWaste", null, -3, 2);
        var game = Add<SolitaireGame>("SolitaireGame");
        game.stockPile = Obj("StockPile", stockAndWaste.transform).transform;
        game.wastePile = Obj("WastePile", stockAndWaste.transform, 1, 0).transform;
        // Seven tableau piles, one unit apart from x -3 to 3, all at y 0.5.
        game.tableauPiles = Enumerable.Range(0, 7).Select(i => Obj($"Tableau{i + 1}", null, i - 3, 0.5f).transform).ToArray();
        game.cardPrefab = Engine.Prefab(() =>
        {
            var card = Add<SpriteRenderer>("Card").gameObject;
            card.AddComponent<CardChars>();
            card.AddComponent<CardDynamicSorting>();
            return card;
        });
        // The 52 fronts are told apart only by their index in the sprite name.
        game.cardFronts = Enumerable.Range(0, 52).Select(i => Sprite($"card_{i}")).ToArray();
        game.cardBack = Sprite("card_back");
        // The win screen starts hidden. CardSelector.Drop shows it once all four foundations
        // together hold 52 cards.
        game.winScreen = Obj("WinScreen");
        game.winScreen.SetActive(false);
        // Leaving with Q fades back to the room.
        Add<CardSelector>("CardSelector").returnSceneName = Room;
    }

    static void BuildDeath()
    {
        var death = Add<DeathScreenManager>("DeathScreenManager");
        death.deathReasonText = Add<TextMeshProUGUI>("DeathReason");
        death.skipPromptText = Add<TextMeshProUGUI>("SkipPrompt");
        death.skipPromptText.text = "Нажмите E, чтобы вернуться";
    }
}
