// Stand-in for the Unity engine's modules and packages that the scripts name: UI, scene management,
// the Input System, TextMesh Pro, Cinemachine and Rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };

        // The load happens at the end of the frame.
        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName);

        internal static void Loaded(Scene scene)
        {
            foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
            {
                // Every handler gets LoadSceneMode.Single because this stub has no additive
                // loading, while Unity passes the mode the scene was actually loaded with.
                try { handler(scene, LoadSceneMode.Single); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void ClearHandlers() => sceneLoaded = null;
    }
}

namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<T> : IEnumerable<T>
    {
        readonly T[] array;
        public ReadOnlyArray(T[] array) { this.array = array; }
        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)array).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => array.GetEnumerator();
    }
}

namespace UnityEngine.InputSystem
{
    public class KeyControl
    {
        internal bool down, wasDown;
        public Key keyCode { get; internal set; }
        public bool isPressed => down;
        // True only in the frame the key goes down.
        public bool wasPressedThisFrame => down && !wasDown;
    }

    public class AnyKeyControl
    {
        public bool wasPressedThisFrame => Keyboard.current.allKeys.Any(k => k.wasPressedThisFrame);
    }
}

namespace UnityEngine.InputSystem
{
    // Letters and digits are each contiguous, as the scripts count on.
    public enum Key
    {
        None, Space, Enter, Escape,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Digit1, Digit2, Digit3, Digit4, Digit5, Digit6, Digit7, Digit8, Digit9, Digit0,
        LeftArrow, RightArrow, UpArrow, DownArrow
    }

    public class Keyboard
    {
        /// <summary>
        /// Always set here, whereas the Input System's Keyboard.current is null while no keyboard
        /// device is present.
        /// </summary>
        public static Keyboard current { get; } = new Keyboard();

        readonly KeyControl[] keys = Enum.GetValues<Key>().Skip(1).Select(k => new KeyControl { keyCode = k }).ToArray();

        public KeyControl this[Key key] => keys[(int)key - 1];
        public ReadOnlyArray<KeyControl> allKeys => new ReadOnlyArray<KeyControl>(keys);
        public AnyKeyControl anyKey { get; } = new AnyKeyControl();
        public KeyControl aKey => this[Key.A];
        public KeyControl dKey => this[Key.D];
        public KeyControl eKey => this[Key.E];
        public KeyControl iKey => this[Key.I];
        public KeyControl qKey => this[Key.Q];
        public KeyControl rKey => this[Key.R];
        public KeyControl sKey => this[Key.S];
        public KeyControl wKey => this[Key.W];
        public KeyControl upArrowKey => this[Key.UpArrow];
        public KeyControl downArrowKey => this[Key.DownArrow];
        public KeyControl leftArrowKey => this[Key.LeftArrow];
        public KeyControl rightArrowKey => this[Key.RightArrow];

        internal void Set(Key[] down)
        {
            foreach (var k in keys)
            {
                k.wasDown = k.down;
                k.down = down.Contains(k.keyCode);
            }
        }

        internal void Reset()
        {
            foreach (var k in keys) k.down = k.wasDown = false;
        }

        // The Move composite: WASD and the arrows, normalised.
        internal Vector2 Move()
        {
            float x = (dKey.isPressed || rightArrowKey.isPressed ? 1 : 0) - (aKey.isPressed || leftArrowKey.isPressed ? 1 : 0);
            float y = (wKey.isPressed || upArrowKey.isPressed ? 1 : 0) - (sKey.isPressed || downArrowKey.isPressed ? 1 : 0);
            return new Vector2(x, y).normalized;
        }
    }

    public class InputAction
    {
        public readonly string name;
        readonly Key key;
        public bool enabled { get; private set; }
        public event Action<CallbackContext> performed;

        // Keyboard bindings only, as "<Keyboard>/e".
        public InputAction(string name = null, string binding = null)
        {
            this.name = name;
            // A null binding throws here, although the Input System accepts an action built with
            // no binding; a key name not in the Key enum also throws from Enum.Parse.
            key = Enum.Parse<Key>(binding.Substring(binding.IndexOf('/') + 1), true);
        }

        public void Enable()
        {
            if (!enabled) Engine.enabledActions.Add(this);
            enabled = true;
        }

        public void Disable()
        {
            Engine.enabledActions.Remove(this);
            enabled = false;
        }

        internal void Poll()
        {
            if (!Keyboard.current[key].wasPressedThisFrame) return;
            try { performed?.Invoke(new CallbackContext { action = this }); }
            catch (Exception e) { Debug.LogException(e); }
        }

        public struct CallbackContext
        {
            public InputAction action;
        }
    }

    public class InputValue
    {
        readonly object value;
        internal InputValue(object value) { this.value = value; }
        public T Get<T>() where T : struct => (T)value;
    }

    // Sends OnMove(InputValue) to its object, as PlayerInput's Send Messages behaviour does, when the
    // Player map's Move value changes.
    public class PlayerInput : Behaviour
    {
        Vector2 sent;

        internal void Poll()
        {
            var move = Keyboard.current.Move();
            if (!enabled || move == sent) return;
            sent = move;
            Engine.SendMessage(gameObject, "OnMove", new InputValue(move));
        }
    }
}

namespace UnityEngine.InputSystem.UI
{
    public class InputSystemUIInputModule : Behaviour { }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour { }
}

namespace TMPro
{
    using UnityEngine;

    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public float alpha { get => color.a; set => color.a = value; }
    }
}

namespace Unity.Cinemachine
{
    using UnityEngine;

    // Its Follow target moves the main camera in LateUpdate.
    public class CinemachineCamera : MonoBehaviour
    {
        public Transform Follow;

        void LateUpdate()
        {
            var camera = Camera.main;
            if (Follow != null && camera != null)
                camera.transform.position = new Vector3(Follow.position.x, Follow.position.y, camera.transform.position.z);
        }
    }
}
