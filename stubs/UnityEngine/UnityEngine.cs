// Stand-in for the Unity engine, which can't be had here: only the members that the scripts
// call, each doing its work plainly. It is not the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
    }

    public class Component : Object
    {
        internal GameObject gameObject;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        // Set once the engine has called Start
        internal bool started;
    }

    public class RectTransform : Component
    {
        public Vector2 offsetMin;
        public Vector2 offsetMax;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        // A new object belongs to the loaded scene, as in Unity
        public GameObject()
        {
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;

        public Vector3(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(Vector2 position, Vector2 size)
        {
            x = position.x;
            y = position.y;
            width = size.x;
            height = size.y;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }

        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color blue { get { return new Color(0, 0, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color yellow { get { return new Color(1, 1, 0); } }
        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f); } }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }
    }

    public static class Mathf
    {
        public static float Round(float f) { return (float)Math.Round(f); }
        public static int Abs(int value) { return Math.Abs(value); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Time
    {
        // Carries over when a scene loads
        public static float timeScale = 1;
    }

    public static class Input
    {
        // Screen position, y up; the host sets it
        public static Vector3 mousePosition;

        public static bool GetKeyDown(string name)
        {
            return Engine.keysDown.Contains(name);
        }
    }

    public static class GUI
    {
        public static Color color;

        // What this frame's OnGUI calls drew, in order, for the host and tests to read
        public static readonly List<Drawn> drawn = new List<Drawn>();

        public static void DrawTexture(Rect position, Texture image)
        {
            drawn.Add(new Drawn(position, color, null));
        }

        public static void Label(Rect position, string text)
        {
            drawn.Add(new Drawn(position, color, text));
        }
    }

    // One draw: a texture has no text, a label has
    public record struct Drawn(Rect rect, Color color, string text);

    /// <summary>
    /// The Unity player's own part, which it does for every script: the loaded scene's objects,
    /// the scenes the host registered, and the frame loop.
    /// </summary>
    public static class Engine
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static string activeScene;
        internal static HashSet<string> keysDown = new HashSet<string>();
        static HashSet<string> keysPressed = new HashSet<string>();

        // The builder creates the scene's objects when it loads
        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        // Drops every object and builds the scene anew
        internal static void LoadScene(string name)
        {
            objects.Clear();
            activeScene = name;
            scenes[name]();
        }

        // The key goes down in the next frame
        public static void PressKey(string name)
        {
            keysPressed.Add(name);
        }

        // A frame runs as many physics steps as fit its time: one, or none or more on an uneven frame
        public static void RunFrame(int fixedSteps = 1)
        {
            keysDown = keysPressed;
            keysPressed = new HashSet<string>();
            List<MonoBehaviour> behaviours = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            // No physics step while time stands still
            for (int step = 0; step < fixedSteps && Time.timeScale > 0; step++)
            {
                behaviours.ForEach(b => Call(b, "FixedUpdate"));
            }
            behaviours.ForEach(b => Call(b, "Update"));
            GUI.drawn.Clear();
            behaviours.ForEach(b => Call(b, "OnGUI"));
            keysDown.Clear();
        }

        // Calls the script's message method, public or not, if it has one
        static void Call(MonoBehaviour behaviour, string message)
        {
            BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            MethodInfo method = behaviour.GetType().GetMethod(message, any, null, Type.EmptyTypes, null);
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
