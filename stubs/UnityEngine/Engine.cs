// Stand-in for the running part of the Unity engine: it loads the scenes the start registers,
// calls the scripts' messages frame by frame on simulated game time (50 frames a second), runs
// coroutines and animations, clones and destroys objects, and takes the player's input as typed
// commands (click, key, type, touch, wait, look). Not Unity's code; no renderer: `look` prints what
// the screen holds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static List<GameObject> objects = new List<GameObject>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static bool building;
        static int pendingLevel = -1;
        static int frame;

        /// <summary>True once Application.Quit has ended the run.</summary>
        public static bool quit { get; private set; }

        /// <summary>Exceptions the scripts threw; the engine logs them and goes on, as Unity does.</summary>
        public static List<Exception> errors = new List<Exception>();

        public static void AddScene(int number, Action build) { scenes[number] = build; }

        static List<KeyValuePair<FieldInfo, object>> firstValues;

        /// <summary>
        /// Starts a fresh run, as entering play mode does: the statics of the game's assembly get
        /// back their first values (read from a fresh load of it; an object is made anew by its
        /// type's constructor), then scene 0 is loaded and one frame is run.
        /// </summary>
        public static void Boot(Assembly game)
        {
            if (firstValues == null)
            {
                firstValues = new List<KeyValuePair<FieldInfo, object>>();
                Assembly fresh = new AssemblyLoadContext("fresh", true).LoadFromAssemblyPath(game.Location);
                foreach (Type t in game.GetTypes().Where(t => !t.IsGenericTypeDefinition))
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly)
                            firstValues.Add(new KeyValuePair<FieldInfo, object>(f, fresh.GetType(t.FullName)
                                .GetField(f.Name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null)));
            }
            foreach (KeyValuePair<FieldInfo, object> p in firstValues)
            {
                object v = p.Value;
                // Unlike Unity's domain reload, which reruns the initializers, readonly statics
                // are skipped here. An object-valued static gets a new instance from its type's
                // parameterless constructor, so a static list filled by its initializer starts
                // empty.
                if (v != null && v.GetType().IsEnum) v = Enum.ToObject(p.Key.FieldType, v);
                else if (v != null && !(v is string) && !v.GetType().IsValueType) v = Activator.CreateInstance(v.GetType());
                p.Key.SetValue(null, v);
            }
            frame = 0;
            Time.time = 0;
            quit = false;
            pendingLevel = -1;
            errors.Clear();
            Input.Clear();
            GUI.focus = null;
            Load(0);
            Frame();
        }

        static void Load(int number)
        {
            foreach (GameObject g in objects.ToList()) DestroyNow(g);
            coroutines.Clear();
            destroys.Clear();
            building = true;
            scenes[number]();
            building = false;
            foreach (GameObject g in objects.ToList())
                foreach (Component c in g.components.ToList()) Awake(c);
        }

        internal static void LoadLevel(int number) { pendingLevel = number; }
        internal static void Quit() { quit = true; }

        internal static void Join(GameObject g)
        {
            g.inScene = true;
            objects.Add(g);
        }

        /// <summary>Takes an object the start made out of the scene: no messages, not found.</summary>
        public static T Prefab<T>(T obj) where T : Object
        {
            GameObject g = obj as GameObject ?? ((Component)(Object)obj).gameObject;
            foreach (Transform t in Tree(g.transform))
            {
                t.gameObject.inScene = false;
                objects.Remove(t.gameObject);
            }
            return obj;
        }

        static IEnumerable<Transform> Tree(Transform t) { return new[] { t }.Concat(t.children.ToList().SelectMany(Tree)); }

        internal static void Awake(Component c)
        {
            MonoBehaviour m = c as MonoBehaviour;
            if (building || m == null || m.awoken || !c.gameObject.inScene) return;
            m.awoken = true;
            Call(m, "Awake");
        }

        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Messages are found by name, whatever their access.</summary>
        static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo mi;
            if (methods.TryGetValue(key, out mi)) return mi;
            // Only methods without parameters are found. An animation event whose function takes
            // an argument, which Unity allows, is therefore never called.
            for (Type t = type; t != null && mi == null; t = t.BaseType)
                mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
            return methods[key] = mi;
        }

        static void Call(Component c, string message)
        {
            MethodInfo mi = Method(c.GetType(), message);
            if (mi == null) return;
            try
            {
                object r = mi.Invoke(c, null);
                if (r is IEnumerator) StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
            }
            catch (TargetInvocationException e)
            {
                errors.Add(e.InnerException);
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal static void SendMessage(GameObject g, string message)
        {
            foreach (Component c in g.components.ToList()) Call(c, message);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.lastFrame = frame;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e)
            {
                errors.Add(e);
                Console.Error.WriteLine(e);
                more = false;
            }
            if (!more) { coroutines.Remove(co); return; }
            WaitForSeconds w = co.routine.Current as WaitForSeconds;
            // Any yielded value other than WaitForSeconds, including a nested Coroutine or an
            // AsyncOperation, resumes the routine next frame. Unity instead waits for the nested
            // coroutine to finish.
            co.resumeAt = w != null ? Time.time + w.seconds : 0;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null)) destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            GameObject g = obj as GameObject;
            if (g != null)
            {
                foreach (Transform t in Tree(g.transform).Reverse())
                {
                    objects.Remove(t.gameObject);
                    // No OnDisable or OnDestroy message is sent when objects are destroyed or a
                    // level is unloaded, unlike Unity.
                    foreach (Component c in t.gameObject.components) c.destroyed = true;
                    t.gameObject.destroyed = true;
                }
                if (!ReferenceEquals(g.transform.parent, null)) g.transform.parent.children.Remove(g.transform);
            }
            else if (obj is Component)
            {
                Component c = (Component)obj;
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        /// <summary>
        /// Clones the GameObject (or the GameObject of a Component) with its children and components,
        /// every field copied and references into the cloned hierarchy pointed at their clones.
        /// </summary>
        internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component[]> pairs = new List<Component[]>();
            GameObject root = CloneTree(src.transform, null, map, pairs).gameObject;
            foreach (Component[] p in pairs) CopyFields(p[0], p[1], map);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = position;
            root.transform.rotation = rotation;
            List<Transform> tree = Tree(root.transform).ToList();
            foreach (Transform t in tree) Join(t.gameObject);
            foreach (Transform t in tree)
                foreach (Component c in t.gameObject.components.ToList()) Awake(c);
            return map[original];
        }

        static Transform CloneTree(Transform src, Transform parent, Dictionary<Object, Object> map, List<Component[]> pairs)
        {
            GameObject g = new GameObject(src.name, false) { tag = src.gameObject.tag };
            map[src.gameObject] = g;
            map[src] = g.transform;
            g.transform.localPosition = src.localPosition;
            g.transform.rotation = src.rotation;
            g.transform.localScale = src.localScale;
            if (parent) parent.children.Add(g.transform);
            g.transform._parent = parent;
            foreach (Component c in src.gameObject.components.Where(c => !(c is Transform)))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType());
                copy.gameObject = g;
                g.components.Add(copy);
                map[c] = copy;
                pairs.Add(new[] { c, copy });
            }
            foreach (Transform child in src.children) CloneTree(child, g.transform, map, pairs);
            return g.transform;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(src);
                    Object o = v as Object;
                    if (o != null && map.ContainsKey(o)) v = map[o];
                    else if (v is Material[]) v = ((Material[])v).Select(m => m.Copy()).ToArray();
                    else if (v is List<AnimationState>) v = ((List<AnimationState>)v).Select(s => s.Copy()).ToList();
                    // Every field, private or not serialized, is copied. Non-Object references
                    // other than material arrays and animation-state lists are shared by the
                    // original and the clone. Unity's Instantiate copies only serialized fields,
                    // as fresh values.
                    if (f.Name != "awoken" && f.Name != "started") f.SetValue(dst, v);
                }
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.ToList().SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>().Where(m => m.enabled);
        }

        /// <summary>
        /// One frame: Start where due, FixedUpdate, Update, coroutines, animations, OnGUI, then the
        /// destroys due, a level load and a quit.
        /// </summary>
        public static void Frame()
        {
            frame++;
            // Game time is the frame count times Time.deltaTime, never wall-clock time as in
            // Unity.
            Time.time = frame * Time.deltaTime;
            foreach (MonoBehaviour m in Behaviours().Where(m => !m.started))
            {
                m.started = true;
                Call(m, "Start");
            }
            // FixedUpdate runs exactly once a frame, where Unity may run it zero or several times.
            // No OnEnable or LateUpdate message is ever sent.
            foreach (MonoBehaviour m in Behaviours()) Call(m, "FixedUpdate");
            foreach (MonoBehaviour m in Behaviours()) Call(m, "Update");
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.owner == null) coroutines.Remove(co);
                else if (co.lastFrame != frame && Time.time >= co.resumeAt - 1e-4f) Step(co);
            }
            foreach (Animation a in objects.ToList().Select(g => g.animation).Where(a => a)) a.Advance(Time.deltaTime);
            GUI.BeginFrame();
            foreach (MonoBehaviour m in Behaviours())
            {
                GUI.matrix = Matrix4x4.identity;
                GUI.color = Color.white;
                GUI.enabled = true;
                // OnGUI is called once a frame, where Unity calls it once for each GUI event, at
                // least for layout and repaint.
                Call(m, "OnGUI");
            }
            foreach (KeyValuePair<Object, float> d in destroys.ToList())
                if (Time.time >= d.Value - 1e-4f)
                {
                    destroys.Remove(d);
                    DestroyNow(d.Key);
                }
            if (pendingLevel >= 0)
            {
                Load(pendingLevel);
                pendingLevel = -1;
            }
            Input.Clear();
        }

        /// <summary>Reads commands, one a line, until the end of input or Application.Quit.</summary>
        public static void Run(TextReader input)
        {
            string line;
            while (!quit && (line = input.ReadLine()) != null) Do(line);
        }

        /// <summary>One typed command; screen points count from the top left.</summary>
        public static void Do(string command)
        {
            string[] w = command.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string verb = w.Length > 0 ? w[0] : "";
            string arg = w.Length > 1 ? w[1] : "";
            string[] a = arg.Split(' ');
            float x, y;
            KeyCode key;
            TouchPhase phase;
            if (verb == "click" && Point(a, 0, out x, out y))
            {
                Input.Click(x, y);
                Frame();
            }
            else if (verb == "key" && Enum.TryParse(arg, true, out key))
            {
                Input.down.Add(key);
                Frame();
                Input.up.Add(key);
                Frame();
            }
            else if (verb == "type" && arg != "")
            {
                Input.typed = arg;
                Frame();
            }
            else if (verb == "touch" && a.Length == 3 && Enum.TryParse(a[0], true, out phase) && Point(a, 1, out x, out y))
            {
                Input.Touch(phase, x, y);
                Frame();
            }
            else if (verb == "wait" && float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out x))
                for (int i = (int)Math.Round(x / Time.deltaTime); i > 0 && !quit; i--) Frame();
            else if (verb == "look") Look(Console.Out);
            else if (verb != "") Console.WriteLine("unknown command: " + command.Trim());
        }

        static bool Point(string[] a, int i, out float x, out float y)
        {
            x = y = 0;
            return a.Length > i + 1 && float.TryParse(a[i], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                && float.TryParse(a[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
        }

        /// <summary>The screen as the last frame left it: GUI draws, rendered objects, sounds.</summary>
        public static void Look(TextWriter o)
        {
            foreach (string d in GUI.draws) o.WriteLine(d);
            Camera cam = Camera.main;
            foreach (GameObject g in objects.Where(g => g.renderer))
            {
                Material m = g.renderer.materials.FirstOrDefault();
                string at = cam ? Screen.Format(cam.WorldToScreenPoint(g.transform.position)) : "-";
                string floats = m == null ? "" : string.Concat(m.floats.Select(f => " " + f.Key + "=" + f.Value.ToString("0.###", CultureInfo.InvariantCulture)));
                string anims = g.animation ? string.Concat(g.animation.states.Where(s => s.playing)
                    .Select(s => " " + s.name + "(" + (s.length > 0 ? s.normalizedTime : 0).ToString("0.00", CultureInfo.InvariantCulture) + ")")) : "";
                o.WriteLine("object " + g.path + " at " + at + (m == null ? "" : " color " + m.color + " texture " +
                    (m.mainTexture ? m.mainTexture.path : "-") + floats) + (anims == "" ? "" : " playing" + anims));
            }
            foreach (AudioSource s in objects.SelectMany(g => g.components).OfType<AudioSource>())
                o.WriteLine("audio " + (s.clip ? s.clip.path : "(none)") + (s.loop ? " loop" : "") + " volume " + s.volume.ToString(CultureInfo.InvariantCulture));
        }
    }
}
