// Stand-in for the Unity engine: not Unity, only the few types and members that the daily-reward
// screen and its start call, with a small loop of its own (EngineLoop) that the start drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        // The first component of type T on an active object, else null
        public static T FindObjectOfType<T>() where T : class
        {
            return EngineLoop.ActiveComponents().OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        internal bool started;
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine };
            EngineLoop.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.done = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            EngineLoop.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { name = name, gameObject = this };
            components.Add(component);
            EngineLoop.Call(component, "Awake");
            return component;
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }
    }

    public class Sprite : Object
    {
    }

    public class Animator : Component
    {
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal float wait;
        internal bool done;

        internal void Step()
        {
            done = done || !routine.MoveNext();
            wait = !done && routine.Current is WaitForSeconds w ? w.seconds : 0;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    public static class Debug
    {
        // The player's log goes to standard error, so standard output keeps what the start prints
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    // Keys kept in save/PlayerPrefs.json beside the program, written on Save
    public static class PlayerPrefs
    {
        static readonly string path = Path.Combine(AppContext.BaseDirectory, "save", "PlayerPrefs.json");
        static Dictionary<string, string> keys;

        static Dictionary<string, string> Keys
        {
            get
            {
                return keys ??= File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
            }
        }

        public static bool HasKey(string key)
        {
            return Keys.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return Keys.TryGetValue(key, out var value) && int.TryParse(value, out var number) ? number : 0;
        }

        public static void SetInt(string key, int value)
        {
            Keys[key] = value.ToString();
        }

        public static string GetString(string key)
        {
            return Keys.TryGetValue(key, out var value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            Keys[key] = value;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(Keys));
        }

        public static void DeleteAll()
        {
            Keys.Clear();
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        static NetworkReachability? reachability;

        // NotReachable when no network interface besides loopback is up; a test may set it
        public static NetworkReachability internetReachability
        {
            get
            {
                return reachability ?? (NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable);
            }
            set
            {
                reachability = value;
            }
        }
    }

    // The engine's loop, driven by the start: frames, and unloading the scene
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        // Calls Start once on components not yet started, then moves coroutines on
        public static void Frame(float deltaTime)
        {
            foreach (var component in ActiveComponents().Where(c => !c.started).ToList())
            {
                component.started = true;
                Call(component, "Start");
            }
            foreach (var coroutine in coroutines.ToList())
            {
                if (!coroutine.done && (coroutine.wait -= deltaTime) <= 0)
                {
                    coroutine.Step();
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        // Runs frames of a fiftieth of a second until that much frame time has passed
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 50); i++)
            {
                Frame(0.02f);
            }
        }

        // Destroys every object, as loading another scene does
        public static void Unload()
        {
            foreach (var component in objects.SelectMany(o => o.components).ToList())
            {
                Call(component, "OnDestroy");
            }
            objects.Clear();
            coroutines.Clear();
        }

        // The components of the active objects, in the order they were created
        internal static IEnumerable<Component> ActiveComponents()
        {
            return objects.Where(o => o.activeSelf).SelectMany(o => o.components);
        }

        // Finds the message on the component's class or a base class, private ones too
        internal static void Call(Component component, string message)
        {
            for (var type = component.GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method != null)
                {
                    method.Invoke(component, null);
                    return;
                }
            }
        }
    }
}
