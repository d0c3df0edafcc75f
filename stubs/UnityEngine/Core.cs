// Stand-in for the Unity engine, not the engine itself: the objects, components and services that
// the game's scripts in src/ call, written from those calls so that the game runs as a console
// program. The example program plays the host's part (see Player.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // As in Unity: the name followed by the type, such as "ana (UnityEngine.Sprite)".
        public override string ToString() => name + " (" + GetType().FullName + ")";
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public bool activeSelf { get; private set; } = true;

        /// <summary>A new object belongs to the scene that is loaded.</summary>
        public GameObject(string name)
        {
            this.name = name;
            Player.Objects.Add(this);
        }

        public T[] GetComponents<T>() where T : class => components.OfType<T>().ToArray();

        public Transform transform => GetComponent<Transform>() ?? AddComponent<Transform>();

        public void SetActive(bool value) => activeSelf = value;

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        /// <summary>Looks among the active objects of the loaded scene.</summary>
        public static GameObject Find(string name) => Player.Objects.Find(o => o.activeSelf && o.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public class RectTransform : Transform { }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
    }

    public class Sprite : Object { }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class AudioSource : Component
    {
        public bool mute;
    }

    /// <summary>Keeps the parameters that the scripts set, for the host and tests to read.</summary>
    public class Animator : Component
    {
        public readonly Dictionary<string, bool> Bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => Bools[name] = value;
    }

    public static class Time
    {
        /// <summary>Game time: each frame that the host runs moves it on by this much.</summary>
        public static float deltaTime => 0.02f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class Application
    {
        private static string persistentPath;

        /// <summary>The StreamingAssets folder that the build puts beside the program.</summary>
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>The user's data folder; the host and tests may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get => persistentPath ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StoryGame");
            set => persistentPath = value;
        }

        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    /// <summary>Saved in one file under Application.persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static Store store;
        private static string storePath;

        private static Store Current
        {
            get
            {
                var path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (path != storePath)
                {
                    storePath = path;
                    store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) : new Store();
                }
                return store;
            }
        }

        private static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(storePath, JsonConvert.SerializeObject(store));
        }

        public static bool HasKey(string key) => Current.ints.ContainsKey(key) || Current.strings.ContainsKey(key);

        public static int GetInt(string key) => Current.ints.TryGetValue(key, out var value) ? value : 0;

        public static string GetString(string key) => Current.strings.TryGetValue(key, out var value) ? value : "";

        public static void SetInt(string key, int value)
        {
            Current.strings.Remove(key);
            Current.ints[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Current.ints.Remove(key);
            Current.strings[key] = value;
            Save();
        }
    }

    public static class Resources
    {
        /// <summary>Loads path + ".png" from the Resources folder beside the program; null if absent.</summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            return File.Exists(file) ? new T { name = Path.GetFileNameWithoutExtension(file) } : null;
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }
}
