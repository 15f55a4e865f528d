// Stand-in for the Unity engine: rendering, sound, camera and 2D physics components, the console,
// PlayerPrefs and the attributes. Rendering and sound hold state only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class SpriteMask : Behaviour { }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.GetValueOrDefault(name);
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.GetValueOrDefault(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
        // With no state machine to consume it, a trigger stays set.
        public void SetTrigger(string name) => bools[name] = true;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }
        // Set while the source's object is active; playOnAwake plays it as it becomes so.
        internal bool live;
        // The last clip PlayOneShot played, for the tests.
        public AudioClip lastOneShot;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => lastOneShot = clip;
    }

    // Orthographic, looking down +z.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect = 16f / 9f;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (p.y - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }
    }

    public struct ContactFilter2D
    {
        public bool useTriggers;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    internal struct Box
    {
        public Vector2 min, max;
        public bool Overlaps(Box o) => min.x < o.max.x && o.min.x < max.x && min.y < o.max.y && o.min.y < max.y;
        public Box Moved(Vector2 by) => new Box { min = min + by, max = max + by };
        public Box Union(Box o) => new Box { min = new Vector2(Mathf.Min(min.x, o.min.x), Mathf.Min(min.y, o.min.y)), max = new Vector2(Mathf.Max(max.x, o.max.x), Mathf.Max(max.y, o.max.y)) };
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal virtual Box Bounds => default;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>
        /// Only the object's position, offset and own localScale shape the box; rotation and any
        /// parent's scale are ignored, unlike Unity, where the box follows the whole transform.
        /// </summary>
        internal override Box Bounds
        {
            get
            {
                Vector2 center = (Vector2)transform.position + offset;
                var half = new Vector2(size.x * Mathf.Abs(transform.localScale.x), size.y * Mathf.Abs(transform.localScale.y)) / 2;
                return new Box { min = center - half, max = center + half };
            }
        }
    }

    // MovePosition takes effect at the physics step after FixedUpdate, so the last call in a step wins.
    public class Rigidbody2D : Component
    {
        Vector2? target;

        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public void MovePosition(Vector2 position) => target = position;

        internal void Step()
        {
            if (target.HasValue) position = target.Value;
            target = null;
        }

        // Counts the solid colliders that the body's box would hit when moved along direction by distance.
        public int Cast(Vector2 direction, ContactFilter2D contactFilter, List<RaycastHit2D> results, float distance)
        {
            results.Clear();
            var own = gameObject.components.OfType<Collider2D>().Where(c => c.enabled && !c.isTrigger).ToList();
            var others = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && c.gameObject != gameObject && (contactFilter.useTriggers || !c.isTrigger));
            foreach (var other in others)
                if (own.Any(c => c.Bounds.Union(c.Bounds.Moved(direction.normalized * distance)).Overlaps(other.Bounds)))
                    results.Add(new RaycastHit2D { collider = other });
            return results.Count;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print($"{message}");
        public static void LogWarning(object message) => Engine.Print($"Warning: {message}");
        public static void LogError(object message) => Engine.Print($"Error: {message}");
        /// <summary>
        /// Only the first line of the stack trace is printed, unlike Unity, which logs the whole
        /// trace.
        /// </summary>
        public static void LogException(Exception exception) =>
            Engine.Print($"{exception.GetType().Name}: {exception.Message}\n{exception.StackTrace?.Split('\n').FirstOrDefault()?.Trim()}");
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static void SetInt(string key, int value) => values[key] = value;
        /// <summary>
        /// Nothing is written anywhere: the values stay in memory until Engine.Reset clears them,
        /// unlike Unity, where Save writes them to disk.
        /// </summary>
        public static void Save() { }
    }

    public static class Application
    {
        /// <summary>
        /// Only sets Engine.QuitRequested, which stops Engine.Run from starting more frames; unlike
        /// a Unity player, nothing closes.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
