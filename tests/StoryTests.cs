using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class StoryTests : GameTest
{
    static TextboxManager Box => TextboxManager.Instance;
    static NarrativeStateManager Story => NarrativeStateManager.Instance;

    // E, then the rest of a typing step: shows the rest of the line, or advances.
    static void Press(int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            Engine.Tap(Key.E);
            Engine.Run(0.1f);
        }
    }

    // The black scene's fallback lines, E mashed through them, on to the room.
    static void PlayFallbackCutscene()
    {
        Load(Scenes.Black);
        // Gives the first line time to start typing.
        Engine.Run(0.4f);
        Assert.Equal("Иван", Box.speakerDisplay.text);
        // Ten taps with no frames run between them close all the fallback lines.
        for (int i = 0; i < 10; i++) Engine.Tap(Key.E);
        Assert.False(Box.IsOpen());
        Engine.Run(1.1f);
        Assert.Equal(Scenes.Room, ActiveScene);
    }

    [Fact]
    public void MainMenuStartFadesToTheIntro()
    {
        var menu = MainMenuController.Instance;
        var logo = Object.FindObjectOfType<MainMenuIntro>().logo;
        // E during the logo intro starts the menu animation; the start button stays hidden for the
        // first 0.5 s, then fades in.
        Engine.Tap(Key.E);
        Engine.Run(0.5f);
        Assert.InRange(logo.position.y, 1.1f, 1.4f);
        Assert.False(menu.startRenderer.gameObject.activeInHierarchy);
        Engine.Run(0.8f);
        Assert.InRange(menu.startRenderer.color.a, 0.1f, 0.9f);
        // The first S only skips the animation to its end: logo at 1.5, full alpha, no select
        // sound. The selection moves only from the second S on.
        Engine.Tap(Key.S);
        Engine.Run(0.3f);
        Assert.Equal(1.5f, logo.position.y);
        Assert.Equal(1f, menu.startRenderer.color.a);
        Assert.Equal("start_active", menu.startRenderer.sprite.name);
        Assert.False(menu.SelectSound.isPlaying);
        Engine.Tap(Key.S);
        Assert.Equal("exit_active", menu.exitRenderer.sprite.name);
        Assert.True(menu.SelectSound.isPlaying);
        Engine.Tap(Key.UpArrow);
        Assert.Equal("start_active", menu.startRenderer.sprite.name);
        Engine.Tap(Key.DownArrow);
        Engine.Tap(Key.W);
        Assert.Equal("exit_inactive", menu.exitRenderer.sprite.name);
        // E on start plays the tap sound and fades to the intro within 1.1 s.
        Engine.Tap(Key.E);
        Assert.True(menu.TapSound.isPlaying);
        Engine.Run(1.1f);
        Assert.Equal(Scenes.Intro, ActiveScene);
    }

    [Fact]
    public void IntroSkipsToTheBlackCutsceneOnlyAfterThePrompt()
    {
        Load(Scenes.Intro);
        var prompt = Object.FindObjectOfType<IntroSceneAutoAdvance>().skipPrompt;
        Engine.Run(2.8f);
        // E before the skip prompt appears at about 2.8 s is ignored; the prompt then reaches full
        // alpha.
        Engine.Tap(Key.E);
        Assert.False(prompt.gameObject.activeSelf);
        Engine.Run(1.2f);
        Assert.Equal(Scenes.Intro, ActiveScene);
        Assert.Equal(1f, prompt.alpha);
        Engine.Tap(Key.E);
        Engine.Run(1.1f);
        Assert.Equal(Scenes.Black, ActiveScene);
    }

    [Fact]
    public void BlackCutscenePlaysTheQueueThenTheFallback()
    {
        Engine.RegisterScene("Next", () => { });
        // Braces in a line give its speaker. The queued phase is applied only after the last line
        // closes.
        Story.PrepareCutscene(new[] { "Один", "Два {Иван}" }, "Next", StoryPhase.PostSolitaire);
        Load(Scenes.Black);
        Engine.Run(0.4f);
        // 0.4 s types two characters; the first Press completes the line and the second advances.
        Assert.Equal("Од", Box.textDisplay.text);
        Press();
        Assert.Equal("Один", Box.textDisplay.text);
        Press();
        Assert.Equal("Иван", Box.speakerDisplay.text);
        // The phase stays WarehouseCutscene while the queue plays.
        Assert.Equal(StoryPhase.WarehouseCutscene, Story.currentPhase);
        Press(2);
        Assert.False(Box.IsOpen());
        Assert.Equal(StoryPhase.PostSolitaire, Story.currentPhase);
        // The queue is cleared after it plays, so the next black scene falls back to its own
        // lines.
        Assert.Null(Story.nextCutsceneLines);
        Assert.Null(Story.nextSceneAfterCutscene);
        Engine.Run(1.1f);
        Assert.Equal("Next", ActiveScene);

        // Its fade-in is still running when the fallback lines close.
        PlayFallbackCutscene();
        Assert.Equal(StoryPhase.FreeRoam, Story.currentPhase);
    }

    [Fact]
    public void InSceneCutscenePlaysOnceInItsPhase()
    {
        Load(Scenes.Twisted);
        Engine.Run(0.1f);
        Assert.False(Box.IsOpen());
        // The Twisted cutscene plays only in PostSolitaire. It moves the phase to TwistedRoam when
        // it ends, and it does not replay after being marked.
        Story.SetPhase(StoryPhase.PostSolitaire);
        Load(Scenes.Twisted);
        Engine.Run(0.1f);
        Assert.True(Box.IsOpen());
        Press(3);
        Assert.Equal(StoryPhase.PostSolitaire, Story.currentPhase);
        Press();
        Assert.False(Box.IsOpen());
        Assert.Equal(StoryPhase.TwistedRoam, Story.currentPhase);
        Story.SetPhase(StoryPhase.PostSolitaire);
        Load(Scenes.Twisted);
        Engine.Run(0.1f);
        Assert.False(Box.IsOpen());
    }

    [Fact]
    public void FadeLocksTheInventoryAndDropsASecondRequest()
    {
        var fader = ScreenFader.Instance;
        var inventory = InventoryManager.Instance;
        Load(Scenes.Room);
        Engine.Tap(Key.I);
        Assert.True(inventory.isOpen);
        fader.FadeAndLoadScene(Scenes.Room);
        // A second request during a fade is dropped, and the inventory stays closed and locked
        // until the fade ends.
        fader.FadeAndLoadScene(Scenes.Intro);
        Assert.False(inventory.isOpen);
        Engine.Tap(Key.I);
        Assert.False(inventory.isOpen);
        Engine.Run(1f);
        Assert.Equal(Scenes.Room, ActiveScene);
        fader.FadeAndLoadScene(Scenes.Intro);
        Engine.Run(1f);
        Assert.Equal(Scenes.Room, ActiveScene);
        Assert.Equal(0f, fader.fadeImage.color.a);
        Engine.Tap(Key.I);
        Assert.True(inventory.isOpen);

        // A coloured fade keeps its RGB; halfway through, alpha is near 0.5.
        fader.FadeToColorAndLoadScene(Scenes.Intro, Color.red);
        Engine.Run(0.5f);
        var color = fader.fadeImage.color;
        Assert.Equal((1f, 0f, 0f), (color.r, color.g, color.b));
        Assert.InRange(color.a, 0.3f, 0.7f);
        Engine.Run(1f);
        Assert.Equal(Scenes.Intro, ActiveScene);
        Assert.Equal(1f, fader.fadeImage.color.r);
    }

    [Fact]
    public void PersistenceKeepsFirstInstancesMusicAndHiddenNpcs()
    {
        Object[] Kept() => new Object[]
        {
            GlobalFunctionInvoker.Instance, EyeManager.Instance, Story, CheckpointManager.Instance,
            CutsceneTracker.Instance, InteractionTracker.Instance, SpawnManager.Instance, PuzzleManager.Instance,
            GameManager.Instance, ScreenFader.Instance, Box, InventoryManager.Instance, Object.FindObjectOfType<MusicManager>(),
        };
        var first = Kept();
        Load(Scenes.Intro);
        Load(Scenes.Menu);
        // Loading other scenes keeps the same instances, and exactly one of each type exists.
        Assert.Equal(first, Kept());
        Assert.All(first, k => Assert.Single(Object.FindObjectsOfType<MonoBehaviour>(), b => b.GetType() == k.GetType()));

        Story.DeactivateObject("npc");
        Load("Npcs", () =>
        {
            Scenes.Add<PersistentNPC>("Gone").uniqueID = "npc";
            Scenes.Add<PersistentNPC>("Here").uniqueID = "here";
        });
        // The music manager, last in the list, is gone after loading a built scene.
        Assert.True(first[^1] == null);
        Assert.Null(GameObject.Find("Gone"));
        Assert.NotNull(GameObject.Find("Here"));
    }

    [Fact]
    public void MenuSelectionWrapsAndExitQuits()
    {
        var menu = MainMenuController.Instance;
        // Waits out the menu intro so the first key moves the selection; W from start wraps to
        // exit.
        Engine.Run(1.6f);
        Engine.Tap(Key.W);
        Assert.Equal("exit_active", menu.exitRenderer.sprite.name);
        Engine.Tap(Key.S);
        Assert.Equal("start_active", menu.startRenderer.sprite.name);
        Engine.Tap(Key.S, Key.E);
        Assert.False(Engine.QuitRequested);
        Engine.Tap(Key.E);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void BlackCutsceneQueueEdges()
    {
        // An empty queued array plays the fallback lines and sets the fallback phase.
        Story.PrepareCutscene(new string[0], null, StoryPhase.TwistedRoam);
        PlayFallbackCutscene();
        Assert.Equal(StoryPhase.FreeRoam, Story.currentPhase);

        Load("Empty", () => Scenes.Add<AutoCutscenePlayer>("Player"));
        Engine.Run(1.5f);
        // With no lines, the player only logs and the scene stays loaded.
        Assert.True(Logged("AutoCutscenePlayer: No cutscene lines to play."));
        Assert.Equal("Empty", ActiveScene);
    }

    [Fact]
    public void InSceneCutsceneWithoutExactPhaseOrMarkingReplaysAnywhere()
    {
        void Build()
        {
            var cutscene = Scenes.Add<InSceneCutscenePlayer>("Cutscene");
            cutscene.cutsceneLines = new[] { "А" };
            cutscene.cutsceneID = "x";
            cutscene.requiredPhase = StoryPhase.TwistedRoam;
            // Replays on every load because it is never marked, even though the current phase
            // differs from requiredPhase.
            cutscene.markAsPlayed = false;
        }
        for (int i = 0; i < 2; i++)
        {
            Load("Cut", Build);
            Engine.Run(0.2f);
            Assert.True(Box.IsOpen());
            Press();
            Assert.False(Box.IsOpen());
        }
        // Playing it leaves the phase unchanged.
        Assert.Equal(StoryPhase.WarehouseCutscene, Story.currentPhase);
    }
}
