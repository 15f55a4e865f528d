using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh in the example's menu scene, which holds the objects kept across
// scenes; the engine's state is static, so the tests run one at a time.
public abstract class GameTest
{
    protected GameTest()
    {
        Engine.Reset();
        Engine.Output = null;
        Scenes.Register();
        Engine.Start(Scenes.Menu);
    }

    // Loads a scene as the scripts do, then runs the frame that starts its objects.
    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame();
        Engine.Frame();
    }

    // A test's own scene, usually one of the example's builders with a few objects added.
    protected static void Load(string scene, Action build)
    {
        Engine.RegisterScene(scene, build);
        Load(scene);
    }

    protected static string ActiveScene => SceneManager.GetActiveScene().name;
    protected static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    protected static bool Logged(string text) => Engine.Logs.Any(line => line.Contains(text));
}
