// The host: boots the engine with the build list and prefabs, and runs typed commands as player input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static class Game
    {
        // Where everything the game and the host print goes (tests replace it to capture).
        public static Action<string> Output = Console.WriteLine;
        public static void Say(string line) { if (Output != null) Output(line); }

        public const float Dt = 1f / 60f;

        public static void Boot(string dataDir)
        {
            Engine.Reset(dataDir);
            // A new start of the app: Purchaser's billing controller, kept in statics, begins empty.
            foreach (string f in new[] { "m_StoreController", "m_StoreExtensionProvider" })
                typeof(CompleteProject.Purchaser).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Application.logMessageReceived -= onLog;
            Application.logMessageReceived += onLog;
            Engine.Recorded -= onRecord;
            Engine.Recorded += onRecord;
            B.Init();
            Prefabs.Register(Scenes.Levels);
            Scenes.Register();
            Engine.Start();
        }

        static void onLog(string message, string stack, LogType type) { Say(type == LogType.Log ? message : type + ": " + message); }
        static void onRecord(string what) { Say("record: " + what); }

        public static void Frame() { Engine.Frame(Dt); }
        public static void Frames(float seconds) { Frame(); Engine.Frames(seconds - Dt, Dt); }
        public static string Scene { get { return SceneManager.GetActiveScene().name; } }

        // Every live object, inactive ones included: the trees of all roots (active roots, and the roots the host built).
        public static IEnumerable<GameObject> All()
        {
            List<Transform> roots = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.root).Distinct().ToList();
            roots.AddRange(B.Made.Where(go => go && !go.transform.parent && !roots.Contains(go.transform)).Select(go => go.transform));
            return roots.SelectMany(tree);
        }

        static IEnumerable<GameObject> tree(Transform t)
        {
            yield return t.gameObject;
            foreach (Transform child in t) foreach (GameObject go in tree(child)) yield return go;
        }

        static bool matches(GameObject go, string path)
        {
            string[] parts = path.Split('/');
            Transform t = go.transform;
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
                if (!t || t.name != parts[i]) return false;
            return true;
        }

        // An object by name or path ("Canvas/Next"), active ones first; null if none.
        public static GameObject Find(string path) { return Find<Transform>(path)?.gameObject; }

        public static T Find<T>(string path) where T : class
        {
            T found = null;
            foreach (GameObject go in All())
            {
                if (!matches(go, path)) continue;
                T c = go.GetComponent<T>();
                if (c == null) continue;
                if (go.activeInHierarchy) return c;
                found = found ?? c;
            }
            return found;
        }

        static Vector2 screen(string x, string y)
        {
            Vector3 w = new Vector3(num(x), num(y), 0);
            Camera cam = Camera.main;
            return cam ? (Vector2)cam.WorldToScreenPoint(w) : (Vector2)w;
        }

        enum Answer { No, Yes }

        // A fault in the command line itself (not in the game).
        class BadLine : Exception { public BadLine(string m) : base(m) { } }

        static float num(string s)
        {
            if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
            throw new BadLine("not a number: " + s);
        }

        static E parse<E>(string s) where E : struct
        {
            if (Enum.TryParse(s, true, out E e)) return e;
            throw new BadLine("no " + typeof(E).Name + " " + s);
        }

        static T need<T>(string name) where T : class
        {
            T c = Find<T>(name);
            if (c == null) throw new BadLine("no " + typeof(T).Name + " named " + name);
            return c;
        }

        static Vector2 held;
        static void mouse(bool down, Vector2 p) { held = p; Engine.SetMouse(down, p); Frame(); }

        static Touch touch(Vector2 p, TouchPhase phase) { return new Touch { position = p, phase = phase }; }

        // Finger 0 holds at p; finger 1 lands at radius r, then moves to the turned angle and the scaled radius.
        static void twoFingers(Vector2 p, float degrees, float factor)
        {
            const float r = 200f;
            Func<float, Vector2> at = k => p + new Vector2(Mathf.Cos(degrees * k * Mathf.Deg2Rad), Mathf.Sin(degrees * k * Mathf.Deg2Rad)) * r * (1 + (factor - 1) * k);
            Engine.SetTouches(touch(p, TouchPhase.Began));
            mouse(true, p);
            for (int i = 0; i <= 10; i++)
            {
                Engine.SetTouches(touch(p, TouchPhase.Stationary), touch(at(i / 10f), i == 0 ? TouchPhase.Began : TouchPhase.Moved));
                mouse(true, p);
            }
            Engine.SetTouches(touch(p, TouchPhase.Ended), touch(at(1), TouchPhase.Ended));
            mouse(false, p);
            Frame();
        }

        static void handlers<T>(string name, Action<T> act) where T : class
        {
            foreach (T h in need<T>(name) is Component c ? c.GetComponents<T>() : new T[0]) act(h);
        }

        // Runs one command line (see README); returns false for a bad line, after printing why.
        public static bool Run(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            Func<int, string> a = i => i < w.Length ? w[i] : throw new BadLine("missing argument");
            string rest = line.Substring(w[0].Length).Trim();
            try
            {
                switch (a(0).ToLowerInvariant())
                {
                    case "swipe":
                        Vector2 p = screen(a(1), a(2)), q = screen(a(3), a(4));
                        mouse(true, p);
                        for (int i = 1; i <= 8; i++) mouse(true, Vector2.Lerp(p, q, i / 8f));
                        mouse(false, q);
                        Frames(4 * Dt);
                        break;
                    case "tap": mouse(true, screen(a(1), a(2))); mouse(false, held); Frame(); break;
                    case "press":
                    case "move": mouse(true, screen(a(1), a(2))); break;
                    case "release": mouse(false, held); Frame(); break;
                    case "turn": twoFingers(screen(a(1), a(2)), num(a(3)), 1f); break;
                    case "pinch": twoFingers(screen(a(1), a(2)), 0f, num(a(3))); break;
                    case "click":
                        Button b = need<Button>(rest);
                        if (!b.isActiveAndEnabled) Say("(" + rest + " is not active and enabled)");
                        b.OnPointerClick(new PointerEventData(null));
                        Frame();
                        break;
                    case "key": Engine.PressKey(parse<KeyCode>(a(1))); Frame(); Frame(); break;
                    case "type":
                        InputField f = need<InputField>(a(1));
                        string text = rest.Substring(a(1).Length).Trim();
                        f.text = text;
                        f.onEndEdit.Invoke(text);
                        Frame();
                        break;
                    case "slide": need<Slider>(a(1)).value = num(a(2)); Frame(); break;
                    case "drag":
                        PointerEventData ev = new PointerEventData(null) { delta = new Vector2(num(a(2)), num(a(3))) };
                        GameObject target = need<IDragHandler>(a(1)) is Component d ? d.gameObject : null;
                        foreach (var h in target.GetComponents<IInitializePotentialDragHandler>()) h.OnInitializePotentialDrag(ev);
                        foreach (var h in target.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(ev);
                        foreach (var h in target.GetComponents<IDragHandler>()) h.OnDrag(ev);
                        foreach (var h in target.GetComponents<IEndDragHandler>()) h.OnEndDrag(ev);
                        Frame();
                        break;
                    case "hover": handlers<IPointerEnterHandler>(a(1), h => h.OnPointerEnter(new PointerEventData(null))); Frame(); break;
                    case "unhover": handlers<IPointerExitHandler>(a(1), h => h.OnPointerExit(new PointerEventData(null))); Frame(); break;
                    case "wait": Frames(num(a(1))); break;
                    case "background": Engine.Pause(true); Engine.Sleep(num(a(1))); Engine.Pause(false); Frame(); break;
                    case "answer": DialogManager.Answer(parse<Answer>(a(1)) == Answer.Yes); Frame(); break;
                    case "lang": Engine.Language = parse<SystemLanguage>(a(1)); Frame(); break;
                    case "prefs":
                        foreach (var kv in Engine.Prefs.OrderBy(kv => kv.Key, StringComparer.Ordinal)) Say(kv.Key + " = " + kv.Value);
                        Frame();
                        break;
                    case "show": Say(Show(rest)); Frame(); break;
                    case "load": SceneManager.LoadScene(a(1)); Frame(); break;
                    case "scene": Say("scene " + SceneManager.GetActiveScene().buildIndex + ": " + Scene); Frame(); break;
                    default: Say("error: unknown command: " + line); return false;
                }
            }
            catch (BadLine e)
            {
                Say("error: " + line + ": " + e.Message);
                return false;
            }
            catch (Exception e)
            {
                // As Unity's event system does, an exception thrown by the game's handler is logged and play goes on.
                Debug.LogException(e);
                Frame();
            }
            return true;
        }

        // "NAME: active|inactive at (x, y) [turned z] [scale (x, y)] [text="..."] [sprite=NAME] [colour (r, g, b, a)]" for an object (the sprite unless blank, the colour unless white).
        public static string Show(string name)
        {
            GameObject go = Find(name);
            if (!go) return name + ": not found";
            Vector3 p = go.transform.position;
            Text t = go.GetComponent<Text>();
            Image img = go.GetComponent<Image>();
            return name + ": " + (go.activeInHierarchy ? "active" : "inactive") + string.Format(CultureInfo.InvariantCulture, " at ({0:0.##}, {1:0.##})", p.x, p.y)
                + (go.transform.eulerAngles.z != 0 ? string.Format(CultureInfo.InvariantCulture, " turned {0:0.#}", go.transform.eulerAngles.z) : "")
                + (go.transform.localScale != Vector3.one ? string.Format(CultureInfo.InvariantCulture, " scale ({0:0.##}, {1:0.##})", go.transform.localScale.x, go.transform.localScale.y) : "")
                + (t ? " text=\"" + t.text + "\"" : "") + (img && img.sprite && img.sprite != B.Blank ? " sprite=" + img.sprite.name : "")
                + (img && img.color != Color.white ? string.Format(CultureInfo.InvariantCulture, " colour ({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", img.color.r, img.color.g, img.color.b, img.color.a) : "");
        }
    }
}
