// A stand-in for the Unity engine, written for this game: the members that its scripts call, a
// player loop, a text screen for the renderer and the console for the input devices.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.UI;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// The cast makes a component argument throw InvalidCastException in this stub, unlike
        /// Unity, where Destroy on a component removes just that component.
        /// </summary>
        public static void Destroy(Object obj) { Engine.destroyed.Add((GameObject)obj); }

        /// <summary>
        /// The cast rejects a component here, unlike Unity, which accepts one and keeps its
        /// GameObject; Unity keeps only root objects, while this stub keeps any object with
        /// everything under it.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { Engine.kept.Add((GameObject)target); }
    }

    public class GameObject : Object
    {
        public string tag;
        public GameObject parent;
        internal List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name, GameObject parent = null)
        {
            this.name = name;
            this.parent = parent;
            Engine.objects.Add(this);
        }

        internal bool activeInHierarchy { get { return active && (parent == null || parent.activeInHierarchy); } }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public void SetActive(bool value) { active = value; }

        internal bool Under(GameObject other) { return this == other || parent != null && parent.Under(other); }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws.
            return Engine.objects.FindAll(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponentInChildren<T>()
        {
            // This stub includes components on inactive objects and searches in creation order,
            // unlike Unity, which by default skips inactive objects and searches depth first.
            return Engine.objects.Where(o => o.Under(gameObject)).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string methodName, float time) { Engine.invokes.Add((this, methodName, Engine.time + time)); }

        internal void Send(string methodName)
        {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class Animator : Component
    {
        internal string trigger;

        public void SetTrigger(string name) { trigger = name; }
    }

    /// <summary>
    /// Shown by name on the text screen; white by default.
    /// </summary>
    public enum Color
    {
        white,
        green,
        red
    }

    public class SerializeField : Attribute
    {
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }

    public static class Input
    {
        public static bool anyKey;
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>
        /// From min up to but not including max; min when that range is empty.
        /// </summary>
        public static int Range(int min, int max) { return max > min ? random.Next(min, max) : min; }
    }

    public static class Application
    {
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }

        public static void Quit() { Engine.quit = true; }
    }

    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> destroyed = new List<GameObject>(), kept = new List<GameObject>();
        internal static List<(MonoBehaviour target, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static List<(string name, Action create)> scenes;
        internal static int active, next;
        internal static double time;
        static List<Button> buttons = new List<Button>();

        public static bool quit;

        public static void Start(params (string name, Action create)[] buildScenes)
        {
            scenes = buildScenes.ToList();
            objects.Clear();
            kept.Clear();
            invokes.Clear();
            quit = false;
            next = 0;
            EndFrame();
        }

        /// <summary>
        /// One frame: the input line (a shown button's number clicks it), Update, the due invokes.
        /// </summary>
        public static void Frame(float deltaTime, string input)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            Input.anyKey = input != null;
            Screen(); // numbers the buttons as shown
            int.TryParse(input, out int number);
            buttons.ElementAtOrDefault(number - 1)?.onClick.Invoke();
            Scripts(Shown()).ForEach(s => s.Send("Update"));
            var due = invokes.FindAll(i => i.due <= time);
            invokes.RemoveAll(due.Contains);
            due.ForEach(i => i.target.Send(i.method));
            EndFrame();
        }

        /// <summary>
        /// A load destroys all but the kept objects, then creates and wakes the new scene. Start
        /// comes last, before each shown script's first Update.
        /// </summary>
        static void EndFrame()
        {
            if (next >= 0)
            {
                active = next;
                next = -1;
                objects.RemoveAll(o => !kept.Exists(o.Under));
                int first = objects.Count;
                scenes[active].create();
                // Every script of the new scene gets Awake, hidden ones too, unlike Unity, which
                // waits until an object is first active; components added later get no Awake in
                // this stub, while Unity's AddComponent calls it at once.
                Scripts(objects.Skip(first)).ForEach(s => s.Send("Awake"));
            }
            objects.RemoveAll(o => destroyed.Exists(o.Under));
            destroyed.Clear();
            invokes.RemoveAll(i => !objects.Contains(i.target.gameObject));
            foreach (MonoBehaviour script in Scripts(Shown()).Where(s => !s.started))
            {
                script.started = true;
                script.Send("Start");
            }
        }

        static IEnumerable<GameObject> Shown() { return objects.Where(o => o.activeInHierarchy); }

        static List<MonoBehaviour> Scripts(IEnumerable<GameObject> owners)
        {
            return owners.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
        }

        /// <summary>
        /// Everything shown, in creation order: texts, numbered buttons with their labels and
        /// colours, and each animator's last trigger.
        /// </summary>
        public static string Screen()
        {
            var lines = new List<string>();
            var labels = new List<Text>();
            buttons.Clear();
            foreach (Component component in Shown().SelectMany(o => o.components))
            {
                if (component is Button button)
                {
                    buttons.Add(button);
                    labels.Add(button.GetComponentInChildren<Text>());
                    lines.Add("[" + buttons.Count + "] " + labels[^1].text + " (" + button.image.color + ")");
                }
                else if (component is Text text && !labels.Contains(text))
                {
                    lines.Add(text.text);
                }
                else if (component is Animator animator)
                {
                    lines.Add(animator.name + (animator.trigger == null ? "" : ": " + animator.trigger));
                }
            }
            return string.Join("\n", lines);
        }

        /// <summary>
        /// The player loop in real time, until end of input or Application.Quit().
        /// </summary>
        public static void Run(TextReader input)
        {
            var lines = new ConcurrentQueue<string>();
            Task reading = Task.Run(() =>
            {
                for (string line; (line = input.ReadLine()) != null;)
                {
                    lines.Enqueue(line);
                }
            });
            var clock = Stopwatch.StartNew();
            string shown = null;
            while (!quit && !(reading.IsCompleted && lines.IsEmpty))
            {
                lines.TryDequeue(out string line);
                Frame((float)clock.Elapsed.TotalSeconds, line);
                clock.Restart();
                string screen = Screen();
                if (screen != shown)
                {
                    shown = screen;
                    Console.WriteLine("----\n" + shown);
                }
                Thread.Sleep(30);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { LoadScene(Engine.scenes.FindIndex(s => s.name == sceneName)); }

        public static void LoadScene(int sceneBuildIndex) { Engine.next = sceneBuildIndex; }

        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.active }; }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Image
    {
        public Color color;
    }

    public class Button : MonoBehaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public Image image = new Image();
    }

    public class ButtonClickedEvent : List<Action>
    {
        public void AddListener(Action call) { Add(call); }

        public void Invoke() { ForEach(call => call()); }
    }
}
