// Stand-in for the engine services of the Unity engine (UnityEngine): immediate-mode GUI, input,
// screen, time, application, resources, physics picking and the log. Not Unity's code: only the
// members the game's scripts call, written from those calls. Input comes from the commands that
// Engine.Do reads; the GUI records what it draws, for `look`, and lets the controls under a click
// take it. Screen points in commands and draws count from the top left; Input.mousePosition and
// touches count from the bottom, as in Unity.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Per-frame state links these classes: Input holds one frame's click, keys, typed text and
    /// touch until Clear, and GUI.BeginFrame resets the draw record, the used-click flag and the
    /// scroll stack, so the first enabled control in call order whose rect holds the click takes
    /// it. These enums carry only the few members shown, unlike Unity's much longer ones.
    /// </summary>
    public enum KeyCode { None, Backspace, Escape, RightArrow, LeftArrow }
    public enum TouchPhase { Began, Moved, Stationary, Ended }
    public enum SystemLanguage { English, Portuguese }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position, deltaPosition;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Always 0.02 seconds here, whereas Unity gives the measured time since the last frame.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable fields with a fixed 960 by 540 default; in Unity these are read-only properties
        /// reporting the real window size.
        /// </summary>
        public static int width = 960, height = 540;

        internal static string Format(Vector3 fromBottom)
        {
            return Math.Round(fromBottom.x) + "," + Math.Round(height - fromBottom.y);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    public static class Application
    {
        /// <summary>Stand-in member: the device language, from the machine's culture unless set.</summary>
        public static SystemLanguage systemLanguage =
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "pt" ? SystemLanguage.Portuguese : SystemLanguage.English;

        /// <summary>Stand-in member: where the profile is kept; the working directory unless set.</summary>
        public static string persistentDataPath = Directory.GetCurrentDirectory();

        public static AsyncOperation LoadLevelAsync(int level)
        {
            Engine.LoadLevel(level);
            return new AsyncOperation();
        }

        public static void Quit() { Engine.Quit(); }
    }

    public static class Input
    {
        internal static bool mouseDown;
        internal static Vector3 mouse;
        internal static Vector2? click;
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static string typed = "";
        static Touch[] current = new Touch[0];
        static Vector2 lastTouch;

        /// <summary>
        /// Only button 0 can ever report a press here; Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static Vector3 mousePosition { get { return mouse; } }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static int touchCount { get { return current.Length; } }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static Touch GetTouch(int index) { return current[index]; }

        internal static void Click(float x, float y)
        {
            mouseDown = true;
            mouse = new Vector3(x, Screen.height - y, 0);
            click = new Vector2(x, y);
        }

        internal static void Touch(TouchPhase phase, float x, float y)
        {
            Vector2 p = new Vector2(x, Screen.height - y);
            current = new[] { new Touch { phase = phase, position = p, deltaPosition = phase == TouchPhase.Began ? new Vector2(0, 0) : p - lastTouch } };
            lastTouch = p;
        }

        internal static void Clear()
        {
            mouseDown = false;
            click = null;
            down.Clear();
            up.Clear();
            typed = "";
            current = new Touch[0];
        }
    }

    public class GUIStyle
    {
        public static GUIStyle none { get { return new GUIStyle(); } }
    }

    public static class GUIUtility
    {
        /// <summary>The pivot is in screen pixels.</summary>
        public static void RotateAroundPivot(float angle, Vector2 pivot)
        {
            GUI.matrix = Matrix4x4.TRS(pivot, Quaternion.Euler(0, 0, angle), Vector3.one)
                * Matrix4x4.TRS(-(Vector3)pivot, Quaternion.identity, Vector3.one) * GUI.matrix;
        }
    }

    public static class GUI
    {
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static Color color = Color.white;
        public static bool enabled = true;
        internal static List<string> draws = new List<string>();
        internal static string focus;
        static bool clickUsed;
        static Stack<Vector2> scrolls = new Stack<Vector2>();
        static Vector2 offset { get { return scrolls.Count > 0 ? scrolls.Peek() : new Vector2(0, 0); } }

        internal static void BeginFrame()
        {
            draws.Clear();
            clickUsed = false;
            scrolls.Clear();
        }

        /// <summary>Records a draw with the box around its rect on the screen.</summary>
        static void Draw(string kind, Rect r, string what)
        {
            Vector2 o = offset;
            float[] xs = new float[4], ys = new float[4];
            for (int i = 0; i < 4; i++)
            {
                Vector3 p = matrix.MultiplyPoint(new Vector3(r.x + o.x + (i % 2) * r.width, r.y + o.y + (i / 2) * r.height, 0));
                xs[i] = p.x;
                ys[i] = p.y;
            }
            draws.Add(string.Format(CultureInfo.InvariantCulture, "gui {0} {1:0},{2:0} {3:0}x{4:0} {5}",
                kind, xs.Min(), ys.Min(), xs.Max() - xs.Min(), ys.Max() - ys.Min(), what));
        }

        /// <summary>True when this frame's click, taken back through the matrix and scroll views, is in r.</summary>
        static bool Hit(Rect r)
        {
            if (Input.click == null || clickUsed) return false;
            Vector3 p = matrix.inverse.MultiplyPoint(Input.click.Value);
            return r.Contains(new Vector2(p.x - offset.x, p.y - offset.y));
        }

        static bool Control(string kind, Rect r, string what)
        {
            Draw(kind, r, what);
            if (!enabled || !Hit(r)) return false;
            clickUsed = true;
            return true;
        }

        static string Quote(string text) { return "\"" + text + "\""; }
        static string Name(Texture t) { return t ? t.path : "(none)"; }

        public static void DrawTexture(Rect position, Texture image) { Draw("texture", position, Name(image)); }
        /// <summary>
        /// Every style argument is ignored here, so text is recorded but never styled, unlike
        /// Unity.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { Draw("label", position, Quote(text)); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Control("button", position, Quote(text)); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { return Control("button", position, Name(image)); }

        /// <summary>The field clicked last takes the typed characters and Backspace.</summary>
        public static string TextField(Rect position, string text, GUIStyle style)
        {
            string id = position.x + "," + position.y;
            if (Control("field", position, Quote(text))) focus = id;
            if (focus != id) return text;
            if (Input.GetKeyDown(KeyCode.Backspace) && text.Length > 0) text = text.Substring(0, text.Length - 1);
            return text + Input.typed;
        }

        /// <summary>The scroll position stays within the contents; the contents move by it.</summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scroll, Rect view, GUIStyle horizontal, GUIStyle vertical)
        {
            // Unlike Unity, nothing here draws scroll bars, reacts to the wheel or clips the
            // contents, so clicks outside the view rect still reach controls inside it.
            scroll.x = Math.Max(0, Math.Min(scroll.x, view.width - position.width));
            scroll.y = Math.Max(0, Math.Min(scroll.y, view.height - position.height));
            Vector2 o = offset;
            scrolls.Push(new Vector2(o.x + position.x - view.x - scroll.x, o.y + position.y - view.y - scroll.y));
            return scroll;
        }

        public static void EndScrollView() { scrolls.Pop(); }
    }

    public static class Resources
    {
        static Dictionary<string, string> files;
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>
        /// From the Resources folder beside the program: a .png gives a Texture2D, a .wav an
        /// AudioClip; paths match whatever their letter case; a missing file gives null.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (files == null)
                files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                    .ToDictionary(f => Path.GetRelativePath(dir, f).Replace('\\', '/').ToLowerInvariant(), f => f);
            string ext = type == typeof(AudioClip) ? ".wav" : type == null && !files.ContainsKey(path.ToLowerInvariant() + ".png") ? ".wav" : ".png";
            string file;
            if (!files.TryGetValue(path.ToLowerInvariant() + ext, out file)) return null;
            Object asset;
            if (loaded.TryGetValue(file, out asset)) return asset;
            byte[] b = File.ReadAllBytes(file);
            string resource = Path.ChangeExtension(Path.GetRelativePath(dir, file), null).Replace('\\', '/');
            if (ext == ".png")
                asset = new Texture2D { path = resource, width = BigEndian(b, 16), height = BigEndian(b, 20) };
            else
                asset = new AudioClip { path = resource, length = WavLength(b) };
            asset.name = Path.GetFileNameWithoutExtension(file);
            return loaded[file] = asset;
        }

        public static Object Load(string path) { return Load(path, null); }

        static int BigEndian(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }

        /// <summary>Seconds of sound: the data chunk's size over the format chunk's bytes a second.</summary>
        static float WavLength(byte[] b)
        {
            int byteRate = 0;
            for (int i = 12; i + 8 <= b.Length; i += 8 + BitConverter.ToInt32(b, i + 4))
            {
                string id = System.Text.Encoding.ASCII.GetString(b, i, 4);
                if (id == "fmt ") byteRate = BitConverter.ToInt32(b, i + 16);
                if (id == "data") return BitConverter.ToInt32(b, i + 4) / (float)byteRate;
            }
            return 0;
        }
    }

    public static class Physics
    {
        /// <summary>The nearest BoxCollider of a scene object that the ray meets within the distance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
        {
            hit = new RaycastHit { distance = float.MaxValue };
            // Only BoxColliders are tested, as world-aligned boxes: the transform's rotation and
            // scale are ignored, and a ray starting inside a box hits it at distance 0, whereas
            // Unity rotates and scales colliders and skips one holding the ray's origin.
            foreach (BoxCollider box in Engine.objects.SelectMany(g => g.components).OfType<BoxCollider>())
            {
                Vector3 c = box.transform.position + box.center;
                float near = 0, far = distance;
                float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
                float[] lo = { c.x - box.size.x / 2, c.y - box.size.y / 2, c.z - box.size.z / 2 };
                float[] hi = { c.x + box.size.x / 2, c.y + box.size.y / 2, c.z + box.size.z / 2 };
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (d[i] == 0)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i]) far = -1;
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < hit.distance) hit = new RaycastHit { collider = box, distance = near };
            }
            return hit.collider != null;
        }
    }
}
