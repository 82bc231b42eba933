// Stand-in for the Unity engine core (objects, lifecycle, scenes, time, input, camera, prefs): plain, driven by example/ through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public interface ICloneRemap { object CloneRemap(Func<Object, Object> remap); }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class MultilineAttribute : Attribute { }
    public class ExecuteInEditMode : Attribute { }
    /// <summary>
    /// Only the one-type form exists here; Unity's RequireComponent also has constructors taking
    /// two or three types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type type) { m_Type0 = type; } }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
    public enum SystemLanguage { Arabic, ChineseSimplified, ChineseTraditional, English, French, German, Japanese, Korean, Russian, Spanish, Unknown }
    public enum KeyCode { None, Space, Return, Escape, UpArrow, DownArrow, RightArrow, LeftArrow, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal string objName;

        public virtual string name { get { return objName; } set { objName = value; } }

        static bool isNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !isNull(o); }
        public static bool operator ==(Object a, Object b) { bool an = isNull(a), bn = isNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { World.Destroy(obj); }
        public static void DestroyImmediate(Object obj) { World.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.dontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)World.Instantiate(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)World.Instantiate(original, parent); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return World.FindAll(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return World.FindAll(typeof(T)).Cast<T>().ToArray(); }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal Transform tr;
        [NonSerialized] internal bool isPrefab;
        [NonSerialized] internal bool dontDestroy;
        [NonSerialized] internal bool pendingDestroy;
        internal bool active = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            objName = name;
            World.Register(this);
            // Every object here gets a RectTransform as its transform, unlike Unity, where a plain
            // Transform is made unless a RectTransform is asked for.
            tr = (Transform)World.Attach(this, typeof(RectTransform));
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (tr.parentTr == null || tr.parentTr.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) World.ActivationChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            if (typeof(Transform).IsAssignableFrom(type)) return tr;
            Component c = World.Attach(this, type);
            World.Wake(c);
            return c;
        }

        public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            collect(tr, includeInactive, found);
            return found.ToArray();
        }
        static void collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t.children) collect(child, includeInactive, found);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>()) received |= World.Call(mb, methodName, value, true);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject go in World.objects)
            {
                if (go.destroyed || go.name != path[path.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.tr;
                int i = path.Length - 2;
                for (; i >= 0 && t.parentTr != null && t.parentTr.name == path[i]; i--) t = t.parentTr;
                if (i < 0) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.tr; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;

        public bool isActiveAndEnabled { get { return enabled && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("StartCoroutine: '" + name + "' is inactive, so the coroutine does not start");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            World.coroutines.Add(c);
            c.Step();
            return c;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;
        [NonSerialized] internal Transform parentTr;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return parentTr == null ? localScl : Vector3.Scale(parentTr.lossyScale, localScl); } }

        public Vector3 position
        {
            get { return parentTr == null ? localPos : parentTr.TransformPoint(localPos); }
            set { localPos = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTr == null ? localRot : parentTr.rotation * localRot; }
            set { localRot = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = localPos + localRot * Vector3.Scale(localScl, p);
            return parentTr == null ? q : parentTr.TransformPoint(q);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = Quaternion.Inverse(localRot) * ((parentTr == null ? p : parentTr.InverseTransformPoint(p)) - localPos);
            return new Vector3(q.x / localScl.x, q.y / localScl.y, localScl.z == 0 ? q.z : q.z / localScl.z);
        }

        public Transform parent { get { return parentTr; } set { SetParent(value, true); } }
        public Transform root { get { return parentTr == null ? this : parentTr.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool wasActive = go.activeInHierarchy;
            if (parentTr != null) parentTr.children.Remove(this);
            parentTr = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScl = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            if (wasActive != go.activeInHierarchy) World.ActivationChanged(go, !wasActive);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => !c.destroyed && c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void Translate(float x, float y, float z) { position += rotation * new Vector3(x, y, z); }
        public void Rotate(float x, float y, float z) { localRot = localRot * Quaternion.Euler(x, y, z); }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        /// <summary>
        /// anchoredPosition and rect use only the local position and sizeDelta, as for a centred
        /// pivot with both anchors at the parent's centre; Unity also works them out from the pivot
        /// and anchors.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPos.x, localPos.y); }
            set { localPos = new Vector3(value.x, value.y, localPos.z); }
        }

        public Rect rect { get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); } }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal bool atEndOfFrame;
        internal Func<bool> waitUntil;
        internal int stepFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal void Step()
        {
            waitUntil = null;
            atEndOfFrame = false;
            stepFrame = Time.frameCount;
            while (!done)
            {
                if (!owner || !owner.gameObject.activeInHierarchy) { done = true; return; }
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                if (y is WaitForSeconds ws) { float until = Time.time + ws.seconds; waitUntil = () => Time.time >= until; }
                else if (y is WaitForSecondsRealtime wr) { float until = Time.realtimeSinceStartup + wr.seconds; waitUntil = () => Time.realtimeSinceStartup >= until; }
                else if (y is WaitForEndOfFrame) atEndOfFrame = true;
                else if (y is Coroutine c) waitUntil = () => c.done;
                else if (y is AsyncOperation op) waitUntil = () => op.isDone;
                return;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int sceneIndex;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        /// <summary>
        /// Always false here; Unity gives true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Application.Log(message, LogType.Log); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Application.Log(message, LogType.Warning); }
        public static void LogError(object message) { Application.Log(message, LogType.Error); }
        public static void LogException(Exception exception) { Application.Log(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace); }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        /// <summary>
        /// platform and isEditor are fixed at Android and false, whatever runs the code; Unity
        /// reports the real platform and whether it is running in the editor.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
        public static string persistentDataPath { get; internal set; } = ".";

        internal static void Log(object message, LogType type, string stackTrace = "")
        {
            logMessageReceived?.Invoke(message == null ? "Null" : message.ToString(), stackTrace ?? "", type);
        }

        /// <summary>
        /// Only adds an entry to Engine.Records; Unity hands the URL to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Engine.Record("open url " + url); }
        // As Unity does on quit, the PlayerPrefs are written to disk.
        public static void Quit() { Engine.QuitRequested = true; PlayerPrefs.Save(); Engine.Record("quit"); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return SceneManager.LoadSceneAsync(levelName); }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> values = new Dictionary<string, object>();
        static string file { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(file)) return;
            foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)))
                values[pair.Key] = pair.Value.ValueKind == JsonValueKind.Number ? pair.Value.GetInt32() : (object)pair.Value.GetString();
        }

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
        public static void Save() { Directory.CreateDirectory(Application.persistentDataPath); File.WriteAllText(file, JsonSerializer.Serialize(values)); }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static bool mouseHeld, mouseWasHeld, hostMouse;
        internal static Vector3 mousePos, hostMousePos;
        internal static HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), hostKeys = new HashSet<KeyCode>();
        internal static Touch[] touchList = new Touch[0], hostTouches;

        internal static void BeginFrame()
        {
            mouseWasHeld = mouseHeld;
            Vector3 last = mousePos;
            mouseHeld = hostMouse;
            mousePos = hostMousePos;
            keysDown = new HashSet<KeyCode>(hostKeys.Except(keysHeld));
            keysHeld = hostKeys;
            hostKeys = new HashSet<KeyCode>();
            if (hostTouches != null) { touchList = hostTouches; hostTouches = null; return; }
            if (!mouseHeld && !mouseWasHeld) { touchList = new Touch[0]; return; }
            // A held mouse also shows here as one touch. Its phase comes from this frame and the
            // last: pressed now but not before is Began, released now is Ended, and a changed
            // position is Moved. Unity reports no touches for mouse input.
            TouchPhase phase = !mouseWasHeld ? TouchPhase.Began : !mouseHeld ? TouchPhase.Ended : mousePos != last ? TouchPhase.Moved : TouchPhase.Stationary;
            touchList = new[] { new Touch { position = mousePos, phase = phase } };
        }

        public static Vector3 mousePosition { get { return mousePos; } }
        /// <summary>
        /// Only button 0 is tracked here; buttons 1 and 2 always give false, while Unity reports
        /// them.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseHeld && !mouseWasHeld; }
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseHeld && mouseWasHeld; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyDown(string name) { return GetKeyDown(keyOf(name)); }
        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
        public static bool GetKey(string name) { return GetKey(keyOf(name)); }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        // A touch screen has no joystick or arrow axes.
        public static float GetAxis(string axisName) { return 0f; }

        static KeyCode keyOf(string name)
        {
            switch (name)
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                // An unknown key name gives KeyCode.None here, so GetKey and GetKeyDown return
                // false; Unity throws an exception for a name it does not know.
                default: return Enum.TryParse(name, true, out KeyCode k) ? k : KeyCode.None;
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1242 by 2208 here; Unity gives the size of the actual screen or window.
        /// </summary>
        public static int width { get { return 1242; } }
        public static int height { get { return 2208; } }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Fixed texts here; Unity describes the device it runs on.
        /// </summary>
        public static string deviceModel { get { return "Stand-in Phone"; } }
        public static string operatingSystem { get { return "Android OS (stand-in)"; } }
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fov = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Rect rect = new Rect(0, 0, 1, 1);

        public float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }

        public static Camera main { get { return (Camera)World.FindAll(typeof(Camera)).FirstOrDefault(c => ((Camera)c).isActiveAndEnabled && ((Camera)c).tag == "MainCamera"); } }

        /// <summary>
        /// Always works as an unrotated orthographic camera, whatever orthographic and fov hold;
        /// Unity also applies the camera's rotation and, for a perspective camera, its field of
        /// view.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2f * orthographicSize, p.z + v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3((s.x - rect.x * Screen.width) / (rect.width * Screen.width), (s.y - rect.y * Screen.height) / (rect.height * Screen.height), s.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            float vx = (w.x - p.x) / (2f * orthographicSize * aspect) + 0.5f, vy = (w.y - p.y) / (2f * orthographicSize) + 0.5f;
            return new Vector3((rect.x + vx * rect.width) * Screen.width, (rect.y + vy * rect.height) * Screen.height, w.z - p.z);
        }
    }

    public static class Resources
    {
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static Object Load(string path) { return assets.TryGetValue(path, out Object o) ? o : null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    /// <summary>The host's handle on the engine: build list, resources, frames, input and what the stand-ins record.</summary>
    public static class Engine
    {
        public static event Action OnReset;
        public static event Action<string> Recorded;
        public static List<string> Records = new List<string>();
        public static bool QuitRequested;

        public static IReadOnlyDictionary<string, object> Prefs { get { return PlayerPrefs.values; } }
        public static SystemLanguage Language { get { return Application.systemLanguage; } set { Application.systemLanguage = value; } }

        public static void Record(string what) { Records.Add(what); Recorded?.Invoke(what); }

        public static void Reset(string dataDir)
        {
            foreach (GameObject go in World.objects.ToArray()) if (go.tr.parentTr == null) World.DestroyNow(go);
            World.Clear();
            SceneManager.scenes.Clear();
            Resources.assets.Clear();
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Time.time = Time.realtimeSinceStartup = 0f;
            Time.frameCount = 0;
            Input.hostMouse = Input.mouseHeld = Input.mouseWasHeld = false;
            Input.hostKeys.Clear();
            Input.keysHeld.Clear();
            Input.hostTouches = null;
            Directory.CreateDirectory(dataDir);
            Application.persistentDataPath = dataDir;
            Application.systemLanguage = SystemLanguage.English;
            System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo("en-US");
            PlayerPrefs.Load();
            Records.Clear();
            QuitRequested = false;
            OnReset?.Invoke();
        }

        public static void AddScene(string name, Action build) { SceneManager.scenes.Add(new KeyValuePair<string, Action>(name, build)); }
        public static void AddResource(string path, Object asset) { Resources.assets[path] = asset; }

        public static GameObject MakePrefab(Func<GameObject> build)
        {
            World.prefabDepth++;
            try { return build(); }
            finally { World.prefabDepth--; }
        }

        public static void Start() { World.LoadNow(0); }

        public static void SetMouse(bool held, Vector2 screenPosition) { Input.hostMouse = held; Input.hostMousePos = screenPosition; }
        public static void SetTouches(params Touch[] touches) { Input.hostTouches = touches; }
        public static void PressKey(KeyCode key) { Input.hostKeys.Add(key); }
        public static void Sleep(float seconds) { Time.realtimeSinceStartup += seconds; }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in World.behaviours.ToArray()) if (!mb.destroyed && mb.isActiveAndEnabled) World.Call(mb, "OnApplicationPause", paused, true);
        }

        public static void Frames(float seconds, float dt = 1f / 60f)
        {
            for (int i = (int)Math.Round(seconds / dt); i > 0; i--) Frame(dt);
        }

        public static void Frame(float dt = 1f / 60f) { World.Frame(dt); }
    }

    /// <summary>Everything alive in the stand-in engine, and the player loop.</summary>
    internal static class World
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Component> deferred = new List<Component>();
        static List<Object> pending = new List<Object>();
        internal static List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static int prefabDepth, deferDepth, sceneToLoad = -1, activeScene = -1;
        static float fixedAccumulator;
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static void Clear()
        {
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); deferred.Clear(); pending.Clear(); loads.Clear();
            sceneToLoad = activeScene = -1;
            fixedAccumulator = 0f;
        }

        internal static void Register(GameObject go)
        {
            if (prefabDepth > 0) go.isPrefab = true;
            else objects.Add(go);
        }

        internal static Component Attach(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb && !go.isPrefab) behaviours.Add(mb);
            return c;
        }

        internal static IEnumerable<Component> FindAll(Type type)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
        }

        internal static bool Call(MonoBehaviour mb, string name, object arg, bool withArg)
        {
            Type type = mb.GetType();
            int arity = withArg ? 1 : 0;
            if (!methods.TryGetValue((type, name, arity), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= arity).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
                methods[(type, name, arity)] = m;
            }
            if (m == null) return false;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        // Awake for a component, now or once the scene being built is complete.
        internal static void Wake(Component c)
        {
            // Only Awake is sent when a behaviour wakes, and this stub never sends OnEnable or
            // OnDisable; Unity sends those as a behaviour or its object is enabled or disabled.
            if (!(c is MonoBehaviour mb) || c.go.isPrefab) return;
            if (deferDepth > 0) { deferred.Add(c); return; }
            if (mb.awoken || !c.go.activeInHierarchy) return;
            mb.awoken = true;
            Call(mb, "Awake", null, false);
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (go.isPrefab || deferDepth > 0) return;
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            gather(go.tr, list);
            foreach (MonoBehaviour mb in list)
            {
                if (mb.destroyed || mb.go.activeInHierarchy != nowActive) continue;
                if (nowActive && !mb.awoken) Wake(mb);
            }
        }

        static void gather(Transform t, List<MonoBehaviour> list)
        {
            list.AddRange(t.go.components.OfType<MonoBehaviour>());
            foreach (Transform child in t.children.ToArray()) gather(child, list);
        }

        internal static void Destroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go) go.pendingDestroy = true;
            pending.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is Component c)
            {
                // A Transform is left alone silently here; Unity refuses to destroy a Transform
                // and logs an error.
                if (c is Transform) return;
                if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy", null, false);
                c.destroyed = true;
                c.go.components.Remove(c);
                if (c is MonoBehaviour b) behaviours.Remove(b);
                return;
            }
            GameObject go = obj as GameObject;
            if (go == null) { obj.destroyed = true; return; }
            foreach (Transform child in go.tr.children.ToArray()) DestroyNow(child.go);
            foreach (Component comp in go.components.ToArray()) DestroyNow(comp);
            go.tr.destroyed = true;
            if (go.tr.parentTr != null) go.tr.parentTr.children.Remove(go.tr);
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static Object Instantiate(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).go;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            deferDepth++;
            GameObject clone;
            try
            {
                clone = cloneTree(source, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from) copyFields(from, (Component)pair.Value, o => o != null && map.TryGetValue(o, out Object to) ? to : o);
                clone.name = source.name + "(Clone)";
                if (parent != null) clone.tr.SetParent(parent, false);
                else { clone.tr.localPos = source.tr.position; clone.tr.localRot = source.tr.rotation; }
            }
            finally { deferDepth--; }
            foreach (MonoBehaviour mb in map.Values.OfType<MonoBehaviour>().ToArray()) Wake(mb);
            return map[original];
        }

        static GameObject cloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name);
            clone.active = source.active;
            clone.tag = source.tag;
            clone.layer = source.layer;
            map[source] = clone;
            map[source.tr] = clone.tr;
            foreach (Component c in source.components)
                if (!(c is Transform) && !c.destroyed) map[c] = Attach(clone, c.GetType());
            foreach (Transform child in source.tr.children)
            {
                if (child.destroyed) continue;
                GameObject childClone = cloneTree(child.go, map);
                childClone.tr.parentTr = clone.tr;
                clone.tr.children.Add(childClone.tr);
            }
            return clone;
        }

        static void copyFields(object from, object to, Func<Object, Object> remap)
        {
            Assembly engine = typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                bool all = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!all && (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !serializable(f.FieldType))) continue;
                    f.SetValue(to, copyValue(f.GetValue(from), remap));
                }
            }
        }

        static bool serializable(Type t)
        {
            if (t.IsArray) return serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)
                || typeof(ICloneRemap).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        static object copyValue(object value, Func<Object, Object> remap)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return remap(o);
                case ICloneRemap r: return r.CloneRemap(remap);
                case Array a:
                    Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(copyValue(a.GetValue(i), remap), i);
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    IList newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(copyValue(item, remap));
                    return newList;
                default: return value;
            }
        }

        internal static void LoadNow(int index)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.tr.parentTr == null && !go.dontDestroy) DestroyNow(go);
            foreach (AsyncOperation op in loads) op.isDone = true;
            loads.Clear();
            activeScene = index;
            deferDepth++;
            try { SceneManager.scenes[index].Value(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { deferDepth--; }
            flushDeferred();
            applyPending();
        }

        static void flushDeferred()
        {
            while (deferred.Count > 0)
            {
                Component[] batch = deferred.ToArray();
                deferred.Clear();
                foreach (Component c in batch) if (!c.destroyed) Wake(c);
            }
        }

        static void applyPending()
        {
            while (pending.Count > 0)
            {
                Object[] batch = pending.ToArray();
                pending.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        static IEnumerable<MonoBehaviour> running()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) yield return mb;
        }

        static void resume(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.atEndOfFrame != endOfFrame || !endOfFrame && c.stepFrame == Time.frameCount) continue;
                if (c.waitUntil != null && !c.waitUntil()) continue;
                c.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Frame(float dt)
        {
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += dt;
            Time.frameCount++;
            Input.BeginFrame();

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.destroyed || mb.started || !mb.awoken || !mb.isActiveAndEnabled || mb.go.pendingDestroy) continue;
                mb.started = true;
                Call(mb, "Start", null, false);
            }

            fixedAccumulator += Math.Min(Time.deltaTime, 0.3333f);
            while (fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in running()) Call(mb, "FixedUpdate", null, false);
                Physics2D.Step(Time.fixedDeltaTime);
            }

            // Each frame here sends Start, the FixedUpdate steps, Update and OnGUI once, with
            // coroutine and tween updates in between. Unity also sends LateUpdate, which nothing
            // here calls, and sends OnGUI once per GUI event.
            foreach (MonoBehaviour mb in running()) Call(mb, "Update", null, false);
            resume(false);
            DG.Tweening.DOTween.Tick(Time.deltaTime, dt);
            foreach (MonoBehaviour mb in running()) Call(mb, "OnGUI", null, false);
            resume(true);

            applyPending();

            foreach (AsyncOperation op in loads.ToArray())
            {
                // Each pass adds 0.3 to progress, capped at 0.9: 0.3, 0.6, then 0.9. With
                // activation allowed, a load therefore runs on the third frame that reaches it,
                // and isDone turns true only inside LoadNow. Unity's progress follows the real
                // loading.
                op.progress = Math.Min(0.9f, op.progress + 0.3f);
                if (op.progress >= 0.9f && op.allowSceneActivation && sceneToLoad < 0) sceneToLoad = op.sceneIndex;
            }
            if (sceneToLoad >= 0)
            {
                int index = sceneToLoad;
                sceneToLoad = -1;
                LoadNow(index);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();

        public static int sceneCountInBuildSettings { get { return scenes.Count; } }

        public static Scene GetActiveScene()
        {
            int i = World.activeScene;
            return new Scene { name = i < 0 ? "" : scenes[i].Key, buildIndex = i };
        }

        static int indexOf(string sceneName)
        {
            int i = scenes.FindIndex(s => s.Key == sceneName);
            if (i < 0) Debug.LogError("LoadScene: no scene named '" + sceneName + "' in the build list");
            return i;
        }

        public static void LoadScene(string sceneName) { LoadScene(indexOf(sceneName)); }
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= scenes.Count) { Debug.LogError("LoadScene: no scene " + sceneBuildIndex + " in the build list"); return; }
            World.sceneToLoad = sceneBuildIndex;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            int i = indexOf(sceneName);
            if (i < 0) return null;
            AsyncOperation op = new AsyncOperation { sceneIndex = i };
            World.loads.Add(op);
            return op;
        }
    }
}

// Namespaces that src/ imports without using a type from them.
namespace UnityEngine.Networking { public class UnityWebRequest { } }
namespace UnityEngine.Rendering { public enum ShadowCastingMode { Off, On } }
