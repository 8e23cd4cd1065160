// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal readonly int id = ++nextId;
        internal static int NextId => nextId + 1;
        internal bool destroyed;
        internal bool dying;
        string objectName = "";

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a);
            bool bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.ScheduleDestroy(obj, t);
        }

        /// <summary>
        /// For a child object this marks its root to survive scene loads, whereas Unity accepts
        /// only root objects and otherwise warns.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.keepOnLoad = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, position, rotation);

        internal Object ShallowCopy() => (Object)MemberwiseClone();
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;

        public override string name
        {
            get => owner?.name;
            set => owner.name = value;
        }

        public bool CompareTag(string t) => owner.CompareTag(t);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag != value)
                {
                    enabledFlag = value;
                    Engine.Refresh(this);
                }
            }
        }

        public bool isActiveAndEnabled => enabledFlag && owner != null && owner.activeInHierarchy;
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
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float resumeAt;
        internal Coroutine waitingFor;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool live;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            Engine.Advance(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
                coroutines.Remove(routine);
            }
        }

        public void StopAllCoroutines()
        {
            foreach (var c in coroutines)
            {
                c.done = true;
            }
            coroutines.Clear();
        }

        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time, -1f);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.CancelInvoke(this, methodName);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        internal bool asset;
        bool activeFlag = true;
        readonly Transform tr;

        public string tag = "Untagged";
        /// <summary>
        /// Any int is accepted here, whereas Unity reports an error for a layer outside 0 to 31.
        /// </summary>
        public int layer;

        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            tr = new Transform();
            Attach(tr);
            Engine.Register(this);
            foreach (var t in componentTypes)
            {
                AddComponent(t);
            }
        }

        public Transform transform => tr;
        public bool activeSelf => activeFlag;
        public bool activeInHierarchy => activeFlag && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);
        internal bool IsAsset => tr.root.gameObject.asset;

        public void SetActive(bool value)
        {
            if (activeFlag != value)
            {
                activeFlag = value;
                Engine.RefreshTree(this);
            }
        }

        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which reports an error for a tag
        /// that is not defined.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (!c.destroyed && c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(tr, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (var c in t.gameObject.components)
            {
                if (!c.destroyed && c is T found)
                {
                    list.Add(found);
                }
            }
            for (int i = 0; i < t.childCount; i++)
            {
                Collect(t.GetChild(i), includeInactive, list);
            }
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed)
                {
                    continue;
                }
                for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    var m = FindMessageMethod(t, methodName, value != null);
                    if (m == null)
                    {
                        continue;
                    }
                    var ps = m.GetParameters();
                    var args = ps.Length == 0 ? null : new[] { ConvertArg(value, ps[0].ParameterType) };
                    try
                    {
                        m.Invoke(c, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        Engine.ReportException(e.InnerException);
                    }
                    received = true;
                    break;
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        static MethodInfo FindMessageMethod(Type t, string methodName, bool withArg)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            MethodInfo best = null;
            foreach (var m in t.GetMethods(flags))
            {
                int n = m.GetParameters().Length;
                if (m.Name == methodName && n <= 1 && (best == null || (n == 1) == withArg))
                {
                    best = m;
                }
            }
            return best;
        }

        static object ConvertArg(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            if (value is string s && type == typeof(bool))
            {
                return bool.Parse(s);
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (var go in Engine.LiveObjects())
            {
                if (go.transform.parent == null && go.name == parts[0] && go.activeInHierarchy)
                {
                    var t = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                    if (t != null && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
            }
            if (parts.Length == 1)
            {
                foreach (var go in Engine.LiveObjects())
                {
                    if (go.name == name && go.activeInHierarchy)
                    {
                        return go;
                    }
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            foreach (var go in Engine.LiveObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
