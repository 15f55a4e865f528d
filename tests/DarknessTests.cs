using System;
using System.Linq;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class DarknessTests : GameTest
{
    static GlobalFunctionInvoker Light => GlobalFunctionInvoker.Instance;
    /// <summary>
    /// FindObjectsOfType looks only at objects active in the hierarchy, so an eye on an inactive
    /// object is not counted.
    /// </summary>
    static int Eyes => UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Count(r => r.name == "Eye(Clone)");
    /// <summary>
    /// Transform.Find also returns inactive children, so this finds the Flashlight child even when
    /// it is switched off; without that child the GetComponent call throws.
    /// </summary>
    static SpriteMask Mask => Player.transform.Find("Flashlight").GetComponent<SpriteMask>();

    // Where the sleep cutscene leads: the dark room, its cutscene playing.
    static void WakeInTheDark()
    {
        // Phase and spawn point are set before the load so the room's scripts find them when they
        // start.
        NarrativeStateManager.Instance.SetPhase(StoryPhase.PostSolitaire);
        SpawnManager.Instance.spawnPointID = "fromSolitaire";
        Load(Scenes.Twisted);
        Engine.Run(0.1f);
    }

    static void CloseDialogue()
    {
        // At most nine taps 0.2 s apart, stopping once the box closes, so a dialogue that never
        // ends fails a later assert instead of looping forever.
        for (int i = 0; i < 9 && TextboxManager.Instance.IsOpen(); i++)
        {
            Engine.Tap(Key.E);
            Engine.Run(0.2f);
        }
    }

    static void Say(params string[] lines)
    {
        TextboxManager.Instance.ShowText(lines);
        Engine.Frame();
    }

    static void Until(Func<bool> done, float seconds)
    {
        // The frame budget is seconds divided by the step: with a deltaTime of 0.02, 40 s allows
        // 2000 frames. The final assert fails if the budget ran out before done held.
        for (int i = 0; i < seconds / Time.deltaTime && !done(); i++) Engine.Frame();
        Assert.True(done());
    }

    // The charge a tap of R adds after waiting out the cooldown.
    static float Recharge(float wait = 0.5f)
    {
        // Waiting first lets an earlier cooldown pass; the difference spans only the tap, so a
        // negative result means R gave no recharge larger than that frame's drain.
        Engine.Run(wait);
        float before = Light.flashlightCharge;
        Engine.Tap(Key.R);
        return Light.flashlightCharge - before;
    }

    [Fact]
    public void FlashlightDrainsWithTheChargeAndRechargesWithR()
    {
        WakeInTheDark();
        Assert.True(Light.enableDarkness && Mask.enabled && Light.maskenabled);
        Assert.True(Recharge() < 0);
        CloseDialogue();

        Engine.Run(20f);
        float charge = Light.flashlightCharge;
        // The charge after about 20 s of draining feeds each Lerp below.
        Assert.InRange(charge, 0.55f, 0.6f);
        // Mask scale and the mask sprite's alpha follow Lerp(0.3, 1, charge): at 0.58 that is 0.3
        // + 0.7 × 0.58 = 0.706.
        Assert.Equal(Mathf.Lerp(0.3f, 1f, charge), Mask.transform.localScale.x, 4);
        Assert.Equal(Mathf.Lerp(0.3f, 1f, charge), Mask.GetComponent<SpriteRenderer>().color.a, 4);
        // Opacity rises as the charge falls: at 0.58, 1 − charge is 0.42, giving 0.97 + 0.029 ×
        // 0.42 ≈ 0.9822; the Darkness sprite carries the same alpha.
        Assert.Equal(Mathf.Lerp(0.97f, 0.999f, 1 - charge), Light.darknessOpacity, 4);
        Assert.Equal(Light.darknessOpacity, Player.transform.Find("Darkness").GetComponent<SpriteRenderer>().color.a, 4);

        // After a 0.5 s wait R adds 0.1, while a tap with no wait gives a fall, so the cooldown is
        // longer than one frame and no more than 0.5 s.
        Assert.Equal(0.1f, Recharge(), 2);
        Assert.True(Recharge(0) < 0);
        Assert.Equal(0.1f, Recharge(), 2);
        // An open inventory and a pipe puzzle made from its prefab each block the recharge; after
        // the Q tap R adds 0.1 again.
        Engine.Tap(Key.I);
        Assert.True(Recharge() < 0);
        Engine.Tap(Key.I);
        UnityEngine.Object.Instantiate(Light.pipePuzzlePrefab1);
        Assert.True(Recharge() < 0);
        Engine.Tap(Key.Q);
        Assert.Equal(0.1f, Recharge(), 2);

        // With darkness toggled off, opacity goes to 0.999, the top of its range, yet the Darkness
        // sprite is fully clear, R changes nothing and eyes stop spawning.
        Say(">ToggleDarkness");
        Engine.Frame();
        Assert.False(Mask.enabled || Light.maskenabled);
        Assert.Equal(0.999f, Light.darknessOpacity);
        Assert.Equal(0f, Player.transform.Find("Darkness").GetComponent<SpriteRenderer>().color.a);
        Assert.Equal(0f, Recharge());
        Assert.False(EyeManager.Instance.isSpawningEyes);

        var mask = Scenes.Add<LightMaskController>("LightMask");
        mask.SetRadius(2f);
        // SetRadius sets x and y scale to the radius and leaves z at 1.
        Assert.True(mask.transform.localScale == new Vector3(2, 2, 1));
    }

    [Fact]
    public void EyesComeInAWeakLightAndEndInTheScreamerAndDeath()
    {
        WakeInTheDark();
        CloseDialogue();
        // Once the charge reaches 0.4, no eye appears for at least 2.9 s and one is there by 3.1
        // s, 1.5 units from the player.
        Until(() => Light.flashlightCharge <= 0.4f, 40f);
        Assert.Equal(0, Eyes);
        Engine.Run(2.9f);
        Assert.Equal(0, Eyes);
        Engine.Run(0.2f);
        Assert.Equal(1, Eyes);
        var eye = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().First(r => r.name == "Eye(Clone)");
        Assert.Equal(1.5f, Vector3.Distance(eye.transform.position, Player.transform.position), 3);
        // R removes the eye and resets the count; toggling darkness off does the same.
        Engine.Tap(Key.R);
        Assert.Equal(0, Eyes);
        Assert.Equal(0, EyeManager.Instance.eyesSpawned);
        Until(() => Eyes == 1, 10f);
        Say(">ToggleDarkness");
        Engine.Frame();
        Assert.Equal(0, Eyes);
        Assert.Equal(0, EyeManager.Instance.eyesSpawned);
        Say(">ToggleDarkness", ">ToggleFlashlight");

        // With darkness back on and ToggleFlashlight run, the screamer starts within 20 s with
        // three eyes present.
        Until(() => Light.isScreamerPlaying, 20f);
        Assert.Equal(3, Eyes);
        Assert.Equal(EyeManager.Instance.deathMessage, Light.deathMessage);
        var position = Player.transform.position;
        // During the screamer, held D does not move the player and R gives no recharge.
        Engine.Hold(0.3f, Key.D);
        Assert.True(Player.transform.position == position);
        Assert.True(Recharge(0.3f) < 0);
        var screamer = UnityEngine.Object.FindObjectOfType<EyeScreamer>();
        var camera = Camera.main.transform.position;
        // The two-argument Vector3 leaves z at 0, so the screamer sits at the camera's x and y in
        // the z = 0 plane.
        Assert.True(screamer.transform.position == new Vector3(camera.x, camera.y));

        Until(() => ActiveScene == Scenes.Death, 4f);
        Engine.Run(0.1f);
        // The screamer compares equal to null once destroyed, by the stub's null rule.
        Assert.True(screamer == null);
        Assert.Equal(0, EyeManager.Instance.eyesSpawned);
        Assert.False(Light.isScreamerPlaying);
    }

    [Fact]
    public void DeathScreenReturnsToTheCheckpointWithItsState()
    {
        Load(Scenes.Death);
        var death = UnityEngine.Object.FindObjectOfType<DeathScreenManager>();
        // E at 0.9 s does not hurry the screen: the reason is still empty then and shows by 1.1 s,
        // and the skip prompt appears between 1.1 and 2.1 s.
        Engine.Run(0.9f);
        Engine.Tap(Key.E);
        Assert.Equal("", death.deathReasonText.text);
        Engine.Run(0.2f);
        Assert.Equal(Light.deathMessage, death.deathReasonText.text);
        Assert.False(death.skipPromptText.gameObject.activeSelf);
        Assert.False(Logged("No checkpoint"));
        Engine.Run(1f);
        Assert.True(death.skipPromptText.gameObject.activeSelf);
        Engine.Tap(Key.E);
        Assert.True(Logged("No checkpoint to return to."));
        Assert.Equal(Scenes.Death, ActiveScene);

        // The test expects this state, set before waking in the dark room, to come back on return,
        // while every change made after CloseDialogue (key, removed document, second computer
        // count, secretRoute, puzzle input, spawn id) is undone.
        Say(">ADDITEM:flashlight", ">ADDDOC:doc_eyes");
        InteractionTracker.Instance.Increment("computer");
        Light.secretRoute = true;
        WakeInTheDark();
        CloseDialogue();
        Say(">ADDITEM:key", ">REMOVEDOC:doc_eyes");
        InteractionTracker.Instance.Increment("computer");
        Light.secretRoute = false;
        PuzzleManager.Instance.RegisterDirection("left");
        SpawnManager.Instance.spawnPointID = "fromIntro";
        Engine.Run(5f);

        Load(Scenes.Death);
        Engine.Run(2.1f);
        Engine.Tap(Key.E);
        Until(() => ActiveScene == Scenes.Twisted, 2f);
        Engine.Run(0.1f);
        // The player lands at the checkpoint's fromSolitaire point, not the fromIntro id set
        // later, the opening dialogue replays and the charge is full.
        Assert.True(Player.transform.position == new Vector3(1.5f, 0.3f));
        Assert.Equal(StoryPhase.PostSolitaire, NarrativeStateManager.Instance.currentPhase);
        Assert.Equal(new[] { "flashlight" }, InventoryManager.Instance.items.Select(i => i.id));
        Assert.Equal(new[] { "doc_eyes" }, InventoryManager.Instance.documents.Select(i => i.id));
        Assert.Equal(1, InteractionTracker.Instance.GetCount("computer"));
        Assert.True(Light.secretRoute);
        Assert.True(TextboxManager.Instance.IsOpen());
        Assert.True(Light.flashlightCharge > 0.99f);
        Assert.Empty(PuzzleManager.Instance.playerInput);
    }

    /// <summary>
    /// Two connected nodes, A at (3, 0) and B at (1, 0), with the tagged hound on A; equal
    /// minWaitTime and maxWaitTime remove any spread in its pauses.
    /// </summary>
    static void HoundRoom()
    {
        Scenes.BuildRoomBase();
        var a = Scenes.Add<ProtohoundNode>("NodeA", null, 3, 0);
        a.ConnectTo(Scenes.Add<ProtohoundNode>("NodeB", null, 1, 0));
        var hound = Scenes.Obj("Protohound", null, 3, 0);
        hound.tag = "Protohound";
        hound.AddComponent<Animator>();
        var ai = hound.AddComponent<ProtohoundAI>();
        ai.minWaitTime = ai.maxWaitTime = 1f;
        hound.AddComponent<ProtohoundController>().lightCircle = Scenes.Add<SpriteRenderer>("Light", hound.transform);
    }

    [Fact]
    public void ProtohoundIntroPansWakesTheHoundAndItWalksBetweenNodes()
    {
        Load("Scene_Test_Hound", HoundRoom);
        var hound = GameObject.FindGameObjectWithTag("Protohound");
        var ai = hound.GetComponent<ProtohoundAI>();
        var anim = hound.GetComponent<Animator>();
        var vcam = UnityEngine.Object.FindObjectOfType<CinemachineCamera>();
        // Before the intro the hound stays on A with its AI off.
        Engine.Run(3f);
        Assert.True(hound.transform.position == new Vector3(3, 0));
        Assert.False(ai.enabled);

        Light.flashlightCharge = 0.3f;
        Say(">ToggleDarkness", ">HandleProtohoundIntro");
        Engine.Run(1.6f);
        // The stub's CinemachineCamera snaps the main camera's x to the hound's 3.
        Assert.Equal(hound.transform, vcam.Follow);
        Assert.Equal(3f, Camera.main.transform.position.x);
        Assert.True(anim.GetBool("CorruptNow"));
        Engine.Run(4f);
        Assert.Equal(1, Eyes);
        // Two seconds on, the camera follows the player again, the eye is gone, the charge is full
        // and the AI runs.
        Engine.Run(2f);
        Assert.Equal(Player.transform, vcam.Follow);
        Assert.Equal(0, Eyes);
        Assert.Equal(0, EyeManager.Instance.eyesSpawned);
        Assert.Equal(1f, Light.flashlightCharge);
        Assert.True(ai.enabled);

        // Walking from x 3 to x 1 at speed 1.5 takes about 1.33 s, so after the next 1.3 s the
        // hound is at B with speed 0, and Direction is 0 a second later.
        Engine.Run(1.5f);
        Assert.Equal(1.5f, anim.GetFloat("Speed"));
        Assert.Equal(2, anim.GetInteger("Direction"));
        Engine.Run(1.3f);
        Assert.True(hound.transform.position == new Vector3(1, 0));
        Assert.Equal(0f, anim.GetFloat("Speed"));
        Engine.Run(1f);
        Assert.Equal(0, anim.GetInteger("Direction"));

        var controller = hound.GetComponent<ProtohoundController>();
        Assert.Equal(controller.blueLight, controller.lightCircle.color);
        controller.CorruptEyes();
        Assert.Equal(controller.redLight, controller.lightCircle.color);
    }

    [Fact]
    public void ProtohoundIntroOnlyWarnsWhenAPartIsMissing()
    {
        // Each missing piece only logs a warning, and no exception is logged.
        Load("Scene_Test_Empty", Scenes.BuildRoomBase);
        Say(">HandleProtohoundIntro");
        Assert.True(Logged("Warning: Protohound not found in scene!"));

        Load("Scene_Test_Bare", () =>
        {
            Scenes.BuildRoomBase();
            Scenes.Obj("Protohound").tag = "Protohound";
        });
        Say(">HandleProtohoundIntro");
        Assert.True(Logged("Warning: ProtohoundController not found!"));

        GameObject.FindGameObjectWithTag("Protohound").AddComponent<ProtohoundController>();
        UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<CinemachineCamera>());
        Engine.Frame();
        Say(">HandleProtohoundIntro");
        Assert.True(Logged("Warning: No CinemachineVirtualCamera found!"));
        Assert.DoesNotContain(Engine.Logs, line => line.Contains("Exception"));
    }
}
