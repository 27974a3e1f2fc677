// Stand-in of the Unity engine, written so the scripts in src/ run here: the scene's objects and
// components, the loop that sends their messages, input, time, screen, camera, sprites, logging and
// gizmos, with only the members that src/ and example/ call. Nothing is rendered; there is no editor.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// Copies the original with its children and components, under the parent, and brings it live.
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = original.Copy(parent);
            Engine.Add(copy);
            return copy;
        }

        public static void Destroy(GameObject obj) => Engine.Remove(obj);

        public static T[] FindObjectsOfType<T>() => Engine.live.OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool live;
        public bool activeSelf = true;
        public Transform transform => (Transform)components[0];

        public GameObject(string name, Transform parent = null)
        {
            this.name = name;
            AddComponent<Transform>().SetParent(parent);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        internal GameObject Copy(Transform parent)
        {
            var copy = (GameObject)MemberwiseClone();
            copy.components = components.Select(c => c.CopyTo(copy)).ToList();
            copy.transform.children = new List<Transform>();
            copy.transform.SetParent(parent);
            foreach (Transform child in transform.children)
                child.gameObject.Copy(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;

        internal Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component
    {
        public Vector3 position, eulerAngles, localScale = new Vector3(1, 1, 1);
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();

        internal void SetParent(Transform parent)
        {
            this.parent = parent;
            parent?.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public class Camera : Component
    {
        public static Camera main;
        public float orthographicSize = 5;
        /// Width over height of the screen, which the camera fills.
        public float aspect => (float)Screen.width / Screen.height;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    /// A blank placeholder: there is no art, only the sprite's name.
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public enum KeyCode { A, C, D, E, N, P, R, S, V, W, Mouse0, Mouse1, Mouse2 }

    /// Set by the start each frame: the keys and mouse buttons that go down in it, the mouse, the wheel.
    public static class Input
    {
        public static HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static float scroll;
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButton(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static float GetAxis(string axis) => axis == "Mouse ScrollWheel" ? scroll : 0;
    }

    public static class Time
    {
        public const float deltaTime = 0.02f;
    }

    /// The window the game runs in: 800 x 600 unless a test resizes it.
    public static class Screen
    {
        public static int width = 800, height = 600;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogException(Exception e) => Console.WriteLine($"{e.GetType().Name}: {e.Message}");
    }

    /// No editor draws here: each call writes what it would draw.
    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireCube(Vector3 center, Vector3 size) => Console.WriteLine($"Gizmos: {color} wire cube at {center}, size {size}");
    }

    /// The engine's own part: keeps the scene's live behaviours and sends them their messages by name.
    public static class Engine
    {
        internal static List<MonoBehaviour> live = new List<MonoBehaviour>();

        /// Takes every object of the old scene out (OnDisable).
        public static void NewScene()
        {
            foreach (MonoBehaviour behaviour in live.ToArray())
                Remove(behaviour.gameObject);
        }

        /// Brings the object and its children live: each behaviour gets OnEnable.
        public static void Add(GameObject obj)
        {
            obj.live = true;
            foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>())
            {
                live.Add(behaviour);
                Send(behaviour, "OnEnable");
            }
            foreach (Transform child in obj.transform.children.ToArray())
                Add(child.gameObject);
        }

        internal static void Remove(GameObject obj)
        {
            if (!obj.live)
                return;
            obj.live = false;
            obj.transform.parent?.children.Remove(obj.transform);
            foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>())
            {
                live.Remove(behaviour);
                Send(behaviour, "OnDisable");
            }
            foreach (Transform child in obj.transform.children.ToArray())
                Remove(child.gameObject);
        }

        /// One frame: Start for behaviours new to it, then FixedUpdate, OnMouseDown on the clicked
        /// object, and Update.
        public static void Frame(GameObject clicked)
        {
            foreach (MonoBehaviour behaviour in live.ToArray())
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            SendAll("FixedUpdate", live);
            if (clicked != null)
                SendAll("OnMouseDown", clicked.components.OfType<MonoBehaviour>());
            SendAll("Update", live);
        }

        static void SendAll(string message, IEnumerable<MonoBehaviour> behaviours)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
                if (behaviour.gameObject.live)
                    Send(behaviour, message);
        }

        /// Calls the message where the behaviour has it; what it throws is logged and the frame goes on.
        public static void Send(MonoBehaviour behaviour, string message)
        {
            try
            {
                behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
