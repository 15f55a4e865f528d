using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class StoryTests : GameTest
{
    [Fact]
    public void MainMenuStartFadesToTheIntro()
    {
        var menu = MainMenuController.Instance;
        Engine.Tap(Key.E);
        Engine.Run(1.6f);
        Assert.Equal(1f, menu.startRenderer.color.a);
        Engine.Tap(Key.E);
        Engine.Run(1.1f);
        Assert.Equal(Scenes.Intro, ActiveScene);
    }
}
