// Stand-in for the Unity engine (not Unity's code): the object model the scripts use (Object,
// GameObject, Component, Transform, MonoBehaviour, coroutines) and Host, which does the engine's
// frame loop for play/ and tests/: Awake, Start, Update, coroutines, animator clips and OnGUI.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static GameObject Instantiate(GameObject original)
        {
            return Host.Clone(original);
        }

        /// <summary>
        /// Returns only the name, while Unity's Object.ToString adds the type in parentheses after
        /// it.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private string _tag = "Untagged";
        private bool active = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform(this);
            Host.Register(this);
        }

        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return _tag; }
            // Any string is accepted as a tag here, while Unity throws for a tag that is not
            // defined in the project.
            set { Host.Retag(this, _tag, value); _tag = value; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (null == transform.parent || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Activation here only awakes objects or stops coroutines; OnEnable and OnDisable, which
        /// Unity calls on these changes, are never called by this stub.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy)
            {
                Host.Awaken(this);
            }
            else if (was && !activeInHierarchy)
            {
                Host.StopInactiveCoroutines();
            }
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() where T : class
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Host.Added(c);
            return c;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Host.FindWithTag(tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        /// <summary>
        /// Read-only in this stub, while Unity's Component.tag can also be set.
        /// </summary>
        public string tag
        {
            get { return gameObject.tag; }
        }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }
    }

    /// <summary>
    /// Empty here, while Unity's Behaviour has the enabled flag, so in this stub every script
    /// counts as enabled and is started and updated whenever its object is active.
    /// </summary>
    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        private Transform _parent;
        private readonly List<Transform> children = new List<Transform>();

        internal Transform(GameObject go)
        {
            gameObject = go;
            name = go.name;
        }

        public Vector3 localPosition { get; set; }
        /// <summary>
        /// Rotation and scale are stored per transform and never combined with the parent's, so
        /// here rotation is also the local rotation, while in Unity it is the world rotation.
        /// </summary>
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        /// <summary>
        /// Only the parent's position is added, and parent rotation and scale, which Unity applies
        /// to localPosition, are ignored; a child at local (1,0,0) under a parent at (1,0,0) with
        /// scale 2 is at (2,0,0) here and at (3,0,0) in Unity.
        /// </summary>
        public Vector3 position
        {
            get { return null == _parent ? localPosition : _parent.position + localPosition; }
            set { localPosition = null == _parent ? value : value - _parent.position; }
        }

        public Vector3 localEulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 world = position;
                bool was = gameObject.activeInHierarchy;
                if (null != _parent)
                {
                    _parent.children.Remove(this);
                }
                _parent = value;
                if (null != _parent)
                {
                    _parent.children.Add(this);
                }
                position = world;
                if (!was && gameObject.activeInHierarchy)
                {
                    Host.Awaken(gameObject);
                }
                else if (was && !gameObject.activeInHierarchy)
                {
                    Host.StopInactiveCoroutines();
                }
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list, where Unity
        /// throws a UnityException.
        /// </summary>
        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            rotation = relativeTo == Space.Self ? rotation * q : q * rotation;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        internal bool done;
        private int yieldFrame;
        private float resumeAt = -1f;
        private Coroutine child;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready
        {
            get
            {
                if (null != child)
                {
                    return child.done;
                }
                if (0f <= resumeAt)
                {
                    return Time.time >= resumeAt - 1e-4f;
                }
                return Host.frame > yieldFrame;
            }
        }

        internal void Step()
        {
            child = null;
            resumeAt = -1f;
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            yieldFrame = Host.frame;
            if (routine.Current is WaitForSeconds w)
            {
                resumeAt = Time.time + w.seconds;
            }
            else if (routine.Current is Coroutine c)
            {
                child = c;
            }
        }
    }

    /// <summary>
    /// The engine's part: the objects of the scene, their lifecycle and the frame loop. play/ and
    /// tests/ build a scene between Reset and Load, then call Frame once a frame.
    /// </summary>
    public static class Host
    {
        private sealed class Calls
        {
            public Action awake, start, update, onGUI;
        }

        private static readonly Dictionary<Type, MethodInfo[]> methods = new Dictionary<Type, MethodInfo[]>();
        private static readonly string[] names = { "Awake", "Start", "Update", "OnGUI" };

        private static List<GameObject> objects = new List<GameObject>();
        private static Dictionary<string, List<GameObject>> tagged = new Dictionary<string, List<GameObject>>();
        private static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static Dictionary<MonoBehaviour, Calls> calls = new Dictionary<MonoBehaviour, Calls>();
        private static List<Coroutine> coroutines = new List<Coroutine>();
        private static List<Animator> animators = new List<Animator>();
        private static List<KeyValuePair<int, Action>> later = new List<KeyValuePair<int, Action>>();
        private static bool loading;

        internal static int frame;

        public static bool HasQuit { get; internal set; }

        /// <summary>
        /// The exceptions scripts threw since the scene was loaded.
        /// </summary>
        public static List<Exception> Errors { get; private set; } = new List<Exception>();

        public static IEnumerable<GameObject> Objects
        {
            get { return objects; }
        }

        /// <summary>
        /// Starts an empty scene: a fresh launch of the game, with PlayerPrefs read from disk.
        /// </summary>
        public static void Reset()
        {
            objects = new List<GameObject>();
            tagged = new Dictionary<string, List<GameObject>>();
            behaviours = new List<MonoBehaviour>();
            calls = new Dictionary<MonoBehaviour, Calls>();
            coroutines = new List<Coroutine>();
            animators = new List<Animator>();
            later = new List<KeyValuePair<int, Action>>();
            frame = 0;
            Time.time = 0f;
            HasQuit = false;
            Errors = new List<Exception>();
            Input.Clear();
            Camera.cached = null;
            PlayerPrefs.Load();
            TapjoyUnity.Tapjoy.ResetStandIn();
            UnityEngine.Purchasing.UnityPurchasing.ResetStandIn();
            loading = true;
        }

        /// <summary>
        /// Ends the scene load: every active object is awoken in creation order.
        /// </summary>
        public static void Load()
        {
            loading = false;
            for (int i = 0; i < objects.Count; i++)
            {
                if (objects[i].activeInHierarchy)
                {
                    AwakeObject(objects[i]);
                }
            }
        }

        /// <summary>
        /// One frame: queued calls, Start, Update, coroutines, animator clips, OnGUI.
        /// </summary>
        public static void Frame()
        {
            frame++;
            Time.time += Time.deltaTime;
            List<KeyValuePair<int, Action>> due = later.FindAll(l => l.Key <= frame);
            later.RemoveAll(l => l.Key <= frame);
            foreach (KeyValuePair<int, Action> l in due)
            {
                Call(l.Value);
            }

            int n = behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (!b.started && b.awoken && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(calls[b].start);
                }
            }
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.started && b.gameObject.activeInHierarchy)
                {
                    Call(calls[b].update);
                }
            }
            int c = coroutines.Count;
            for (int i = 0; i < c; i++)
            {
                Coroutine co = coroutines[i];
                if (!co.done && co.Ready)
                {
                    Call(co.Step);
                }
            }
            coroutines.RemoveAll(co => co.done);
            foreach (Animator a in animators.ToArray())
            {
                if (a.gameObject.activeInHierarchy)
                {
                    Call(() => a.Tick(Time.deltaTime));
                }
            }
            n = behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.started && b.gameObject.activeInHierarchy)
                {
                    // OnGUI runs once a frame here, while Unity calls it several times a frame,
                    // for layout, for repaint and for each input event.
                    Call(calls[b].onGUI);
                }
            }
            Input.Clear();
        }

        /// <summary>
        /// As Unity does, an exception in a script's callback is logged and the frame goes on.
        /// </summary>
        private static void Call(Action action)
        {
            try
            {
                action?.Invoke();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException t ? t.InnerException : e;
                Errors.Add(inner);
                Console.Error.WriteLine("Exception: " + inner.GetType().Name + ": " + inner.Message + " " + inner.StackTrace?.Split('\n')[0].Trim());
            }
        }

        /// <summary>
        /// Runs an action at the start of a later frame, as a service's callback arrives.
        /// </summary>
        public static void Later(Action action, int frames = 1)
        {
            later.Add(new KeyValuePair<int, Action>(frame + frames, action));
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void Retag(GameObject go, string oldTag, string newTag)
        {
            if (tagged.TryGetValue(oldTag, out List<GameObject> old))
            {
                old.Remove(go);
            }
            if (!tagged.TryGetValue(newTag, out List<GameObject> list))
            {
                tagged[newTag] = list = new List<GameObject>();
            }
            list.Add(go);
        }

        internal static GameObject FindWithTag(string tag)
        {
            if (tagged.TryGetValue(tag, out List<GameObject> list))
            {
                foreach (GameObject go in list)
                {
                    if (go.activeInHierarchy)
                    {
                        return go;
                    }
                }
            }
            return null;
        }

        internal static void Added(Component c)
        {
            if (c is Animator a)
            {
                animators.Add(a);
            }
            if (c is MonoBehaviour b)
            {
                behaviours.Add(b);
                calls[b] = Bind(b);
                if (!loading && b.gameObject.activeInHierarchy)
                {
                    AwakeBehaviour(b);
                }
            }
        }

        private static Calls Bind(MonoBehaviour b)
        {
            if (!methods.TryGetValue(b.GetType(), out MethodInfo[] found))
            {
                found = new MethodInfo[names.Length];
                for (int i = 0; i < names.Length; i++)
                {
                    for (Type t = b.GetType(); null == found[i] && typeof(MonoBehaviour) != t; t = t.BaseType)
                    {
                        found[i] = t.GetMethod(names[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    }
                }
                methods[b.GetType()] = found;
            }
            Calls calls = new Calls();
            calls.awake = Action(b, found[0]);
            calls.start = Action(b, found[1]);
            calls.update = Action(b, found[2]);
            calls.onGUI = Action(b, found[3]);
            return calls;
        }

        private static Action Action(object target, MethodInfo m)
        {
            return null == m ? null : (Action)Delegate.CreateDelegate(typeof(Action), target, m);
        }

        internal static void Awaken(GameObject go)
        {
            if (!loading)
            {
                AwakeObject(go);
            }
        }

        private static void AwakeObject(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    AwakeBehaviour(b);
                }
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                AwakeObject(go.transform.GetChild(i).gameObject);
            }
        }

        private static void AwakeBehaviour(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(calls[b].awake);
            }
        }

        /// <summary>
        /// Calls a method by name on every script of the object, as an animation event does.
        /// </summary>
        internal static void SendMessage(GameObject go, string method)
        {
            // A method that no component has is skipped without a report, while Unity logs an
            // error for an animation event that has no receiver.
            foreach (Component c in go.components.ToArray())
            {
                MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                m?.Invoke(c, null);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopInactiveCoroutines()
        {
            foreach (Coroutine c in coroutines)
            {
                if (!c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                }
            }
        }

        /// <summary>
        /// Instantiate: the object with its children and components. Public fields are copied, links
        /// into the cloned hierarchy point at the clone, private fields keep their initial values.
        /// </summary>
        internal static GameObject Clone(GameObject source)
        {
            Dictionary<object, object> map = new Dictionary<object, object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy = CloneObject(source, null, map);
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            loading = wasLoading;
            Awaken(copy);
            return copy;
        }

        private static GameObject CloneObject(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(null == parent ? source.name + "(Clone)" : source.name);
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            if (null != parent)
            {
                copy.transform.parent = parent;
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                map[c] = copy.AddComponent(c.GetType());
            }
            for (int i = 0; i < source.transform.childCount; i++)
            {
                CloneObject(source.transform.GetChild(i).gameObject, copy.transform, map);
            }
            return copy;
        }

        /// <summary>
        /// Every public instance field is copied, even one Unity would not serialize, and private
        /// fields marked SerializeField, which Unity's Instantiate copies, keep their initial
        /// values.
        /// </summary>
        private static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); typeof(Component) != t; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            if (null != value && map.TryGetValue(value, out object mapped))
            {
                return mapped;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object o in list)
                {
                    copy.Add(Remap(o, map));
                }
                return copy;
            }
            return value;
        }
    }
}
