// Stand-in for the Unity player loop: object registry, lifecycle messages, frames, fixed steps, coroutines, invokes, destroys, cloning and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        sealed class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float due;
            public float rate;
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, float due)> doomed = new List<(Object, float)>();
        static readonly List<Action> scenes = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static float accumulator;
        static int pendingScene = -1;
        static bool building;

        public static event Action Resetting;

        public static int ActiveScene { get; private set; } = -1;

        public static void Reset()
        {
            foreach (var go in objects.ToArray())
            {
                go.destroyed = true;
                foreach (var c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            behaviours.Clear();
            pendingStart.Clear();
            invokes.Clear();
            doomed.Clear();
            scenes.Clear();
            accumulator = 0;
            pendingScene = -1;
            ActiveScene = -1;
            building = false;
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            Resetting?.Invoke();
        }

        public static void RegisterScene(Action builder)
        {
            scenes.Add(builder);
        }

        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name);
            go.asset = true;
            return go;
        }

        public static GameObject FindAny(string path)
        {
            GameObject fallback = null;
            foreach (var go in LiveObjects())
            {
                var parts = path.Split('/');
                var t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.name == parts[i])
                {
                    t = t.parent;
                    i--;
                }
                if (i < 0)
                {
                    if (go.activeInHierarchy)
                    {
                        return go;
                    }
                    fallback = fallback ?? go;
                }
            }
            return fallback;
        }

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(o => !o.destroyed && !o.IsAsset).ToArray();

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
            }
            Refresh(c);
        }

        internal static void RequestScene(int index)
        {
            pendingScene = index;
        }

        public static void LoadScene(int index)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Scene " + index + " is not in the build list");
                return;
            }
            foreach (var go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad && !go.asset)
                {
                    DestroyNow(go);
                }
            }
            ActiveScene = index;
            int first = Object.NextId;
            building = true;
            try
            {
                scenes[index]();
            }
            finally
            {
                building = false;
            }
            foreach (var mb in behaviours.Where(b => b.id >= first).OrderBy(b => b.id).ToArray())
            {
                Refresh(mb);
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                Refresh(c);
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                RefreshTree(go.transform.GetChild(i).gameObject);
            }
        }

        internal static void Refresh(Component c)
        {
            if (!(c is MonoBehaviour mb) || building || mb.destroyed || mb.owner.IsAsset)
            {
                return;
            }
            bool active = mb.owner.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            bool live = active && mb.enabled && !mb.destroyed;
            if (live && !mb.live)
            {
                mb.live = true;
                Call(mb, "OnEnable");
                if (!mb.started && !pendingStart.Contains(mb))
                {
                    pendingStart.Add(mb);
                }
            }
            else if (!live && mb.live)
            {
                mb.live = false;
                Call(mb, "OnDisable");
            }
            if (!active)
            {
                mb.StopAllCoroutines();
            }
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var m))
            {
                return m;
            }
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(AnyInstance).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
            }
            methodCache[(type, name)] = m;
            return m;
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            var m = Find(mb.GetType(), name);
            // A method name that is not found is skipped silently, for Invoke as well, whereas
            // Unity logs an error when an Invoke target method cannot be called.
            if (m == null)
            {
                return;
            }
            try
            {
                var result = m.Invoke(mb, null);
                if (result is IEnumerator routine)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException);
            }
        }

        public static Action<Exception> ExceptionHandler = e => Debug.LogError(e.ToString());

        internal static void ReportException(Exception e)
        {
            ExceptionHandler(e);
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var ready = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var mb in ready)
                {
                    if (mb.destroyed || mb.started)
                    {
                        continue;
                    }
                    if (!mb.live || Dying(mb))
                    {
                        continue;
                    }
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
        }

        static bool Dying(Component c)
        {
            for (var t = c.transform; t != null; t = t.parent)
            {
                if (t.gameObject.dying)
                {
                    return true;
                }
            }
            return c.dying;
        }

        static void Broadcast(string message)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.live && mb.started && !mb.destroyed)
                {
                    Call(mb, message);
                }
            }
        }

        public static void Frame(float dt)
        {
            Time.frameCount++;
            RunStarts();
            accumulator += dt;
            float frameTime = Time.time;
            // Nothing caps the number of fixed steps in one frame, unlike Unity, where
            // Time.maximumDeltaTime limits them. A long dt, such as 1 second with a 0.02 fixed
            // step, runs 50 FixedUpdate and physics steps before Update.
            while (accumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                accumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.time = Time.fixedTime;
                RunStarts();
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.time = frameTime + dt;
            Time.deltaTime = dt;
            RunStarts();
            Broadcast("Update");
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.destroyed)
                {
                    continue;
                }
                foreach (var c in mb.coroutines.ToArray())
                {
                    if (!c.done && c.waitingFor == null && Time.time >= c.resumeAt || c.waitingFor != null && c.waitingFor.done)
                    {
                        c.waitingFor = null;
                        Advance(c);
                    }
                }
            }
            RunInvokes();
            Broadcast("LateUpdate");
            Input.EndFrame();
            RunDestroys();
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadScene(index);
            }
        }

        internal static void Advance(Coroutine c)
        {
            while (!c.done && c.stack.Count > 0)
            {
                var top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    ReportException(e);
                    more = false;
                    c.stack.Clear();
                }
                if (!more)
                {
                    if (c.stack.Count > 0)
                    {
                        c.stack.Pop();
                    }
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator nested:
                        c.stack.Push(nested);
                        continue;
                    case WaitForSeconds w:
                        c.resumeAt = Time.time + w.seconds;
                        return;
                    case Coroutine other:
                        c.waitingFor = other.done ? null : other;
                        return;
                    default:
                        c.resumeAt = Time.time + 1e-6f;
                        return;
                }
            }
            c.done = true;
            c.owner.coroutines.Remove(c);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float rate)
        {
            invokes.Add(new Invocation { target = target, method = method, due = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.target == target && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.OrderBy(i => i.due).ToArray())
            {
                if (inv.target.destroyed)
                {
                    invokes.Remove(inv);
                    continue;
                }
                if (Time.time < inv.due - 1e-5f)
                {
                    continue;
                }
                if (inv.rate > 0)
                {
                    inv.due += inv.rate;
                }
                else
                {
                    invokes.Remove(inv);
                }
                Call(inv.target, inv.method);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null))
            {
                obj.dying |= t <= 0;
                doomed.Add((obj, Time.time + t));
            }
        }

        static void RunDestroys()
        {
            foreach (var d in doomed.ToArray())
            {
                if (Time.time >= d.due)
                {
                    doomed.Remove(d);
                    DestroyNow(d.obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                for (int i = go.transform.childCount - 1; i >= 0; i--)
                {
                    DestroyNow(go.transform.GetChild(i).gameObject);
                }
                foreach (var c in go.components.ToArray())
                {
                    DestroyComponent(c);
                }
                if (go.transform.parent != null)
                {
                    go.transform.SetParent(null, false);
                }
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component comp)
            {
                DestroyComponent(comp);
                comp.owner.components.Remove(comp);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.live)
                {
                    mb.live = false;
                    Call(mb, "OnDisable");
                }
                if (mb.awoken)
                {
                    Call(mb, "OnDestroy");
                }
                mb.StopAllCoroutines();
                behaviours.Remove(mb);
                pendingStart.Remove(mb);
            }
            c.destroyed = true;
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is GameObject || original is Component)
            {
                var srcRoot = original as GameObject ?? ((Component)original).gameObject;
                var map = new Dictionary<object, object>();
                int first = Object.NextId;
                bool wasBuilding = building;
                building = true;
                GameObject copy;
                try
                {
                    copy = CloneTree(srcRoot, map);
                    copy.name = srcRoot.name + "(Clone)";
                    foreach (var pair in map.ToArray())
                    {
                        if (pair.Key is Component from && !(from is Transform))
                        {
                            CopyFields(from, pair.Value, from.GetType(), map);
                        }
                    }
                    var t = copy.transform;
                    t.localPosition = position ?? srcRoot.transform.position;
                    t.localRotation = rotation ?? srcRoot.transform.rotation;
                }
                finally
                {
                    building = wasBuilding;
                }
                foreach (var mb in behaviours.Where(b => b.id >= first).OrderBy(b => b.id).ToArray())
                {
                    Refresh(mb);
                }
                return original is GameObject ? copy : (Object)map[original];
            }
            return original.ShallowCopy();
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.SetActive(src.activeSelf);
            map[src] = go;
            var st = src.transform;
            map[st] = go.transform;
            go.transform.localPosition = st.localPosition;
            go.transform.localRotation = st.localRotation;
            go.transform.localScale = st.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                if (copy is MonoBehaviour mb)
                {
                    behaviours.Add(mb);
                }
                map[c] = copy;
            }
            for (int i = 0; i < st.childCount; i++)
            {
                var child = CloneTree(st.GetChild(i).gameObject, map);
                child.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static bool EngineInternal(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(MonoBehaviour);

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (var t = type; t != null && !EngineInternal(t); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(AnyInstance))
                {
                    if (f.IsInitOnly && !engineType)
                    {
                        continue;
                    }
                    bool serialized = f.IsPublic ? !f.IsNotSerialized : f.IsDefined(typeof(SerializeField), false);
                    if (engineType || serialized)
                    {
                        f.SetValue(to, Remap(f.GetValue(from), f.FieldType, map, engineType));
                    }
                }
            }
        }

        static object Remap(object value, Type type, Dictionary<object, object> map, bool engineType)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out var inside) ? inside : o;
            }
            // An array of primitives is returned as the same instance, so an int[] field is shared
            // between original and clone, whereas Unity's Instantiate gives the clone its own
            // copy.
            if (value is Array arr && !arr.GetType().GetElementType().IsPrimitive)
            {
                var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    copy.SetValue(Remap(arr.GetValue(i), arr.GetType().GetElementType(), map, engineType), i);
                }
                return copy;
            }
            var vt = value.GetType();
            // Classes from the core library, such as List<T>, fail this test and are returned by
            // reference, so the clone shares them with the original, whereas Unity serializes a
            // List<T> field and gives the clone its own list.
            if (!engineType && vt.IsClass && vt != typeof(string) && vt.IsSerializable && vt.Assembly != typeof(object).Assembly)
            {
                var copy = Activator.CreateInstance(vt, true);
                CopyFields(value, copy, vt, map);
                return copy;
            }
            return value;
        }
    }
}
