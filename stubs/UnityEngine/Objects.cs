// Stand-in for the object model of the Unity engine (UnityEngine): objects, game objects,
// components, transforms, renderers, colliders, sound and animation. Not Unity's code and no
// renderer: only the members the game's scripts and the start call, written from those calls.
// The frame loop that runs them is in Engine.cs.
//
// Cameras here are plain orthographic cameras looking straight down (-y) from their position,
// whatever their rotation: orthographicSize is half the screen's height in world units, screen x
// runs along world +x and screen y (from the bottom) along world +z.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        /// <summary>A destroyed object equals null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Instantiate(original, position, rotation);
        }

        /// <summary>Live scene objects only; the array has the asked element type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            Object[] found = Engine.objects.SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c)).ToArray();
            Object[] ret = (Object[])System.Array.CreateInstance(type, found.Length);
            System.Array.Copy(found, ret, found.Length);
            return ret;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();
        internal bool inScene;
        public Transform transform { get; private set; }

        /// <summary>Joins the scene, unless the start makes it a prefab (Engine.Prefab).</summary>
        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool join)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
            if (join) Engine.Join(this);
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (inScene) Engine.Awake(c);
            return c;
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        /// <summary>
        /// The name is matched whole, so a name containing a slash is not read as a hierarchy path
        /// as Unity does.
        /// </summary>
        public static GameObject Find(string name) { return Engine.objects.FirstOrDefault(g => g.name == name); }

        /// <summary>The names from the root down, e.g. infantry(Clone)/stone.</summary>
        internal string path { get { return (transform.parent ? transform.parent.gameObject.path + "/" : "") + name; } }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public Transform transform { get { return gameObject.transform; } }
        public Renderer renderer { get { return gameObject.renderer; } }
        public Animation animation { get { return gameObject.animation; } }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal System.Collections.IEnumerator routine;
        internal MonoBehaviour owner;
        internal float resumeAt;
        internal int lastFrame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class AsyncOperation : YieldInstruction { }

    /// <summary>Positions are kept relative to the parent; rotation and scale are not composed.</summary>
    public sealed class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            // Parent rotation and scale do not affect the child's position. A child at local
            // (1,0,0) under a parent at (2,0,0) turned 90° about y stands at (3,0,0), where Unity
            // puts it at (2,0,-1).
            get { return _parent ? _parent.position + localPosition : localPosition; }
            set { localPosition = _parent ? value - _parent.position : value; }
        }

        /// <summary>Keeps the world position, as Unity does.</summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 p = position;
                if (!ReferenceEquals(_parent, null)) _parent.children.Remove(this);
                _parent = value;
                if (value) value.children.Add(this);
                position = p;
            }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float nearClipPlane = 0.3f;

        /// <summary>The enabled camera whose GameObject is tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                return Engine.objects.Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>())
                    .FirstOrDefault(c => c && c.enabled);
            }
        }

        float unit { get { return 2 * orthographicSize / Screen.height; } }

        /// <summary>Screen point from the bottom left; z is the distance below the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y - p.z, c.z + (p.y - Screen.height / 2f) * unit);
        }

        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), new Vector3(0, -1, 0)); }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / unit + Screen.width / 2f, (w.z - c.z) / unit + Screen.height / 2f, c.y - w.y);
        }
    }

    public class Texture : Object
    {
        public int width = 1, height = 1;
        internal string path;
    }

    public class Texture2D : Texture { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        internal SortedDictionary<string, float> floats = new SortedDictionary<string, float>();

        /// <summary>
        /// The string becomes the material's name. Unity's string constructor took shader source
        /// instead.
        /// </summary>
        public Material(string name) { this.name = name; }
        public void SetFloat(string property, float value) { floats[property] = value; }

        internal Material Copy()
        {
            Material m = (Material)MemberwiseClone();
            m.floats = new SortedDictionary<string, float>(floats);
            return m;
        }
    }

    public class Renderer : Component
    {
        public Material[] materials = new Material[0];
        /// <summary>
        /// The getter returns the stored first material. Unity instead hands each renderer its own
        /// copy on first access.
        /// </summary>
        public Material material { get { return materials[0]; } set { materials = new[] { value }; } }
    }

    public class Collider : Component { }

    /// <summary>A box of the given size about the transform's position plus center.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class AudioClip : Object
    {
        public float length;
        internal string path;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;

        /// <summary>One line on standard output, so a run shows what is heard.</summary>
        public void Play() { Console.WriteLine("sound " + (clip ? clip.path : "(none)")); }
    }

    public enum WrapMode { Default = 0, Loop = 2, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length;
        internal List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent e) { events.Add(e); }
    }

    public class AnimationState
    {
        public AnimationClip clip { get; internal set; }
        internal bool playing;
        internal float queuedFor = -1;
        public string name;
        public float time, speed = 1, weight;
        public int layer;
        public WrapMode wrapMode;
        public float length { get { return clip.length; } }
        public float normalizedTime { get { return time / length; } set { time = value * length; } }
        internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }
    }

    public class Animation : Behaviour
    {
        internal List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }

        public void AddClip(AnimationClip clip, string name) { states.Add(new AnimationState { clip = clip, name = name }); }

        /// <summary>A state already playing is not rewound; the others (of its layer, or all) stop.</summary>
        public bool Play(string name, PlayMode mode)
        {
            AnimationState s = this[name];
            if (s == null) return false;
            Begin(s, mode);
            return true;
        }

        void Begin(AnimationState s, PlayMode mode)
        {
            foreach (AnimationState o in states)
                if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.playing = false;
            s.playing = true;
            s.queuedFor = -1;
            s.weight = 1;
        }

        public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }

        public void Blend(string name, float targetWeight)
        {
            // The weight jumps to its target at once and other states keep playing. Unity fades
            // the weight over a default 0.3 s.
            AnimationState s = this[name];
            s.playing = true;
            s.weight = targetWeight;
        }

        /// <summary>Starts once what plays now has reached the end of its clip (or loop).</summary>
        public AnimationState PlayQueued(string name)
        {
            // The state itself is queued. Unity's PlayQueued queues a copy, so a clip can be
            // queued while it is still playing.
            AnimationState s = this[name];
            float wait = 0;
            foreach (AnimationState o in states)
                if (o.playing && o.layer == s.layer && o.speed > 0)
                    wait = Math.Max(wait, (o.length - o.time % Math.Max(o.length, 1e-6f)) / o.speed);
            s.queuedFor = Time.time + wait;
            return s;
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s == null) return;
            s.playing = false;
            s.queuedFor = -1;
            s.time = 0;
        }

        /// <summary>Poses are not computed here: there is nothing to render.</summary>
        public void Sample() { }

        /// <summary>One frame of game time: advances playing states and fires the events they pass.</summary>
        internal void Advance(float dt)
        {
            foreach (AnimationState s in states.ToList())
            {
                if (s.queuedFor >= 0 && Time.time >= s.queuedFor) Begin(s, PlayMode.StopSameLayer);
                if (!s.playing) continue;
                float from = s.time, to = from + dt * s.speed;
                bool looping = s.wrapMode == WrapMode.Loop;
                bool ends = !looping && (to >= s.length && s.speed > 0 || to <= 0 && s.speed < 0);
                if (ends) to = s.speed > 0 ? s.length : 0;
                foreach (AnimationEvent e in s.clip.events)
                    if (s.speed > 0 ? from < e.time && e.time <= to : to <= e.time && e.time < from)
                        Engine.SendMessage(gameObject, e.functionName);
                s.time = looping && s.length > 0 ? (to % s.length + s.length) % s.length : to;
                if (ends && s.wrapMode != WrapMode.ClampForever)
                {
                    s.playing = false;
                    s.time = 0;
                }
            }
        }
    }
}
