// Stand-in for the Unity engine: the scene's objects and components, the maths, the input and the
// immediate-mode GUI that the mod calls. No rendering: the host sets up the scene, feeds the input
// and shows what GUILayout recorded.
using System;
using System.Collections.Generic;
using System.Linq;
using Num = System.Numerics;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        // Active objects only.
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Resources.FindObjectsOfTypeAll<T>().Where(o => ((o as Component)?.gameObject ?? o as GameObject).activeInHierarchy).ToArray();
    }

    public static class Resources
    {
        // Inactive objects too.
        public static T[] FindObjectsOfTypeAll<T>() where T : Object =>
            GameObject.scene.SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        // The loaded scene's objects; the host clears it when it loads a scene.
        public static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public Transform transform { get; }
        public bool activeInHierarchy => active && (transform.parent?.gameObject.activeInHierarchy ?? true);

        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name) => scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        // A child by its name, or by a path of names such as "a/b/c"; null when there is none.
        public Transform Find(string path) =>
            path.Split('/').Aggregate(this, (t, part) => t?.children.FirstOrDefault(c => c.gameObject.name == part));
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        // The rotation that turns +Z toward forward, keeping +Y up (left-handed, as the engine is);
        // identity when forward is zero.
        public static Quaternion LookRotation(Vector3 forward)
        {
            if (forward.x == 0 && forward.y == 0 && forward.z == 0) return identity;
            var z = Num.Vector3.Normalize(new Num.Vector3(forward.x, forward.y, forward.z));
            var x = Num.Vector3.Normalize(Num.Vector3.Cross(Num.Vector3.UnitY, z));
            var y = Num.Vector3.Cross(z, x);
            var q = Num.Quaternion.CreateFromRotationMatrix(new Num.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1));
            return new Quaternion(q.X, q.Y, q.Z, q.W);
        }

        // Interpolates by t, kept within 0 and 1, and normalizes the result.
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            var q = Num.Quaternion.Lerp(new Num.Quaternion(a.x, a.y, a.z, a.w), new Num.Quaternion(b.x, b.y, b.z, b.w), Math.Min(Math.Max(t, 0), 1));
            return new Quaternion(q.X, q.Y, q.Z, q.W);
        }

        public override string ToString() => $"({x:0.###}, {y:0.###}, {z:0.###}, {w:0.###})";
    }

    public struct Color
    {
        public float r, g, b, a;

        public static Color yellow => new Color { r = 1, g = 0.92f, b = 0.016f, a = 1 };
        public static Color white => new Color { r = 1, g = 1, b = 1, a = 1 };
    }

    // Where the overlay would be drawn; nothing is rendered.
    public struct Rect
    {
        public Rect(float x, float y, float width, float height) { }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class Mathf
    {
        public static float Round(float f) => (float)Math.Round(f);
    }

    // Set by the host each frame.
    public static class Time
    {
        public static float deltaTime;
    }

    public enum KeyCode
    {
        Mouse1
    }

    // Fed by the host: the keys that went down this frame, and the pointer.
    public static class Input
    {
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public class GUILayoutOption
    {
    }

    // The overlay's screen and pointer: each control drawn records one numbered line for the host to
    // show; the host queues, for the next frame, a click on control N (a button returns true once, a
    // toggle flips) or a value for slider N, kept within the slider's range.
    public static class GUILayout
    {
        public static readonly List<string> drawn = new List<string>();
        public static readonly Dictionary<int, float> queued = new Dictionary<int, float>();

        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void Box(string text, params GUILayoutOption[] options) => Draw("box " + text, out _);
        public static void Label(string text, params GUILayoutOption[] options) => Draw("label " + text, out _);
        public static bool Button(string text, params GUILayoutOption[] options) => Draw("button " + text, out _);
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => Draw($"toggle {text} {value}", out _) != value;

        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) =>
            Draw($"slider {value} ({leftValue} to {rightValue})", out float moved) ? Math.Min(Math.Max(moved, leftValue), rightValue) : value;

        // Records the control and tells whether the host queued an action for it.
        static bool Draw(string line, out float value)
        {
            drawn.Add(line);
            return queued.TryGetValue(drawn.Count, out value) && queued.Remove(drawn.Count);
        }
    }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessLayer : MonoBehaviour
    {
    }

    public class PostProcessVolume : MonoBehaviour
    {
    }
}
