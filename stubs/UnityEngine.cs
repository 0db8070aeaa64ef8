// Stand-in for the Unity engine (UnityEngine, .UI, .EventSystems, .SceneManagement): plain classes
// with only the members the game's scripts call, and Engine, the frame loop that the host runs.
// The phone's parts (renderer capture, leaderboard, Java bridge, links) print what they were asked.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float k) => new Vector2(a.x * k, a.y * k);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public override string ToString() => $"({x:F1}, {y:F1})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / Math.PI);
        public static float Abs(float f) => Math.Abs(f);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static int RoundToInt(float f) => (int)MathF.Round(f);
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static int Range(int min, int max) => rng.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object m) => Console.WriteLine(m);
        public static void LogError(object m) => Console.WriteLine("error: " + m);
    }

    public class Object
    {
        public virtual string name { get; set; }
        internal virtual bool alive => true;
        static bool live(Object o) => o is not null && o.alive;
        // As in Unity, a destroyed object tests false and equals null.
        public static implicit operator bool(Object o) => live(o);
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !live(a) && !live(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static Object Instantiate(Object original) => ((GameObject)original).copy(original.name + "(Clone)");
        /// <summary>
        /// In this stub the object leaves its parent and tests false at once, and a component
        /// passed here throws; Unity defers destruction to the end of the frame and can destroy a
        /// single component.
        /// </summary>
        public static void Destroy(Object o) => ((GameObject)o).destroy();
    }

    public class GameObject : Object
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal List<Component> comps = new List<Component>();
        bool dead;
        /// <summary>
        /// Any string is accepted here, unlike Unity, which throws on a tag not defined in the
        /// project.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform in this stub; in Unity, new GameObject gets a
            // plain Transform.
            transform = AddComponent<RectTransform>();
            roots.Add(this);
        }

        internal override bool alive => !dead;
        public void SetActive(bool on) => activeSelf = on;
        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            comps.Add(c);
            return c;
        }

        public static GameObject Find(string name) => live().FirstOrDefault(g => g.name == name);

        // The objects of the scene that are shown, each after its parent.
        internal static List<GameObject> live() => roots.ToList().SelectMany(r => r.tree()).ToList();

        IEnumerable<GameObject> tree()
        {
            if (!activeSelf) yield break;
            yield return this;
            foreach (Transform t in transform)
                foreach (var g in t.gameObject.tree()) yield return g;
        }

        internal GameObject copy(string n)
        {
            var g = new GameObject(n) { tag = tag, activeSelf = activeSelf };
            g.transform.localPosition = transform.localPosition;
            g.transform.localScale = transform.localScale;
            foreach (var c in comps.Skip(1)) g.comps.Add(c.clone(g));
            foreach (Transform t in transform) t.gameObject.copy(t.name).transform.SetParent(g.transform);
            return g;
        }

        internal void destroy()
        {
            if (transform.parent is null) roots.Remove(this);
            else transform.parent.kids.Remove(transform);
            kill();
        }

        void kill()
        {
            dead = true;
            foreach (Transform t in transform) t.gameObject.kill();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        internal override bool alive => gameObject.alive;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // Calls the method of that name on each script of the object, as Unity's messages do.
        public void SendMessage(string method, object arg)
        {
            // With no method of that name nothing happens in this stub; Unity's default logs an
            // error when no receiver exists.
            foreach (var m in gameObject.comps.OfType<MonoBehaviour>()) m.call(method, arg);
        }

        internal Component clone(GameObject g)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = g;
            if (c is MonoBehaviour m) m.started = false;
            return c;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        /// <summary>
        /// Coroutines here keep running after their object is destroyed or hidden, unlike Unity,
        /// which stops them then.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.run(routine);
        public static void print(object m) => Console.WriteLine(m);

        internal void call(string method, params object[] args) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> kids = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent { get; private set; }
        public int childCount => kids.Count;

        public Vector3 position
        {
            // The parent's scale and rotation are ignored in this stub, unlike Unity's world
            // position.
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        /// <summary>
        /// The local position is kept, so the world position changes; Unity's SetParent keeps the
        /// world position by default.
        /// </summary>
        public void SetParent(Transform p)
        {
            if (parent is null) GameObject.roots.Remove(gameObject);
            else parent.kids.Remove(this);
            parent = p;
            if (p is null) GameObject.roots.Add(gameObject);
            else p.kids.Add(this);
        }

        public Transform Find(string n) => kids.FirstOrDefault(k => k.name == n);
        public Transform GetChild(int i) => kids[i];
        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
    }

    public class RectTransform : Transform
    {
    }

    public static class Screen
    {
        public static int width = 640, height = 1136;
        public static float dpi = 326;
    }

    // An orthographic camera of size 5: the screen's height spans 10 world units around its position.
    public class Camera : Behaviour
    {
        /// <summary>
        /// The first camera on a shown object, whatever its tag; Unity's Camera.main needs the
        /// MainCamera tag.
        /// </summary>
        public static Camera main => GameObject.live().Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c is not null);
        public Color backgroundColor;
        float unit => 10f / Screen.height;

        public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, 0));
        public Vector3 ScreenToWorldPoint(Vector3 s) => transform.position + new Vector3(s.x - Screen.width / 2f, s.y - Screen.height / 2f, 0) * unit;

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var d = (w - transform.position) * (1 / unit);
            return new Vector3(d.x + Screen.width / 2f, d.y + Screen.height / 2f, 0);
        }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screen, Camera cam, out Vector2 local)
        {
            local = cam.ScreenToWorldPoint(screen) - rect.position;
            return true;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Held in memory only, so values are lost when the process ends, unlike Unity, which
        /// writes them to storage.
        /// </summary>
        static Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key, int def = 0) => prefs.TryGetValue(key, out var v) ? (int)v : def;
        public static void SetInt(string key, int v) => prefs[key] = v;
        public static string GetString(string key, string def = "") => prefs.TryGetValue(key, out var v) ? v as string : def;
        public static void DeleteAll() => prefs.Clear();
    }

    public static class Resources
    {
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        // The host registers a prefab; it leaves the scene and serves as a copy source.
        public static void Add(GameObject prefab)
        {
            GameObject.roots.Remove(prefab);
            prefabs[prefab.name] = prefab;
        }

        public static Object Load(string name) => prefabs.GetValueOrDefault(name);
    }

    public static class Application
    {
        public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>
        /// A new temporary folder on each run, unlike Unity's fixed folder for the app.
        /// </summary>
        public static string persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        public static string identifier = "com.example.puzzle";
        public static void OpenURL(string url) => Console.WriteLine("open url: " + url);
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string path)
        {
            // An empty file is written at once; Unity writes a PNG of the rendered frame at the
            // end of the frame.
            File.WriteAllBytes(path, new byte[0]);
            Console.WriteLine("screenshot: " + path);
        }
    }

    public static class Social
    {
        public static void ShowLeaderboardUI() => Console.WriteLine("leaderboard shown");
    }

    public class AndroidJavaClass
    {
        string cls;
        public AndroidJavaClass(string cls) { this.cls = cls; }
        public void CallStatic(string method, params object[] args) => Console.WriteLine($"java {cls}.{method}({string.Join(", ", args)})");
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume;
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false when a clip that
        /// does not loop ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class BoxCollider : Behaviour
    {
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Component
    {
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public struct Ray
    {
    }

    public struct RaycastHit
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // The frame loop: in fixed steps of 0.02 s it starts new scripts, then runs FixedUpdate, then
    // advances coroutines and tweens.
    public static class Engine
    {
        public const float step = 0.02f;
        static Dictionary<IEnumerator, float> routines = new Dictionary<IEnumerator, float>();

        internal static void run(IEnumerator routine)
        {
            if (routine.MoveNext()) routines[routine] = (routine.Current as WaitForSeconds)?.seconds ?? 0;
            else routines.Remove(routine);
        }

        static List<MonoBehaviour> scripts() => GameObject.live().SelectMany(g => g.comps.OfType<MonoBehaviour>()).Where(m => m.enabled).ToList();

        static void startNew()
        {
            foreach (var m in scripts().Where(m => !m.started))
            {
                m.started = true;
                m.call("Start");
            }
        }

        public static void Step(float seconds)
        {
            for (int n = Math.Max(1, (int)Math.Ceiling(seconds / step - 1e-3)); n > 0; n--)
            {
                startNew();
                // Only FixedUpdate is called each step; Unity also calls Update and LateUpdate
                // every frame, which this loop never does.
                foreach (var m in scripts()) m.call("FixedUpdate");
                foreach (var r in routines.Keys.ToList())
                    if ((routines[r] -= step) < 1e-4f) run(r);
                DG.Tweening.Tweener.update(step);
            }
            startNew();
        }

        // Drops the scene, its prefabs, coroutines and tweens; PlayerPrefs stay, as on a phone.
        public static void Reset()
        {
            foreach (var g in GameObject.roots.ToList()) g.destroy();
            Resources.prefabs.Clear();
            routines.Clear();
            DG.Tweening.Tweener.all.Clear();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public Camera enterEventCamera;
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
    }
}
