// Stand-in for the Unity engine: the player loop that a host drives. It runs frames of a fixed
// 1/60 s, sends Awake/OnEnable/Start/Update/OnDisable/OnDestroy to the most derived declaration,
// resumes coroutines, moves playing audio and animations on and loads scenes through the host's hook.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;
        static (string name, bool additive)? pendingScene;

        /// <summary>Builds the named scene's objects; set by the host.</summary>
        public static Action<string> sceneLoader;

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToArray())
                foreach (var g in Tree(child.gameObject)) yield return g;
        }

        static IEnumerable<GameObject> Active(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.Where(c => c.gameObject.activeSelf).ToArray())
                foreach (var g in Active(child.gameObject)) yield return g;
        }

        internal static IEnumerable<Component> Live()
        {
            return roots.ToArray().SelectMany(Tree).Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToArray()).Where(c => !c.destroyed);
        }

        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            var key = (mb.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var t = mb.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[key] = method;
            }
            if (method == null) return;
            try
            {
                if (method.Invoke(mb, args) is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine($"{mb.GetType().Name}.{message}: {e.InnerException}");
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        internal static void Added(Component c)
        {
            if (!loading && c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static void Activation(GameObject go, bool active)
        {
            foreach (var mb in Active(go).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
            {
                if (active) Wake(mb);
                else if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
            }
            if (!active) coroutines.RemoveAll(c => c.owner.gameObject == go || !c.owner.gameObject.activeInHierarchy);
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null) return;
            // Unity destroys objects at the end of the current frame. Here the component or object
            // is removed and marked destroyed inside the call, with OnDisable and OnDestroy sent
            // at once.
            if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                    Send(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            var go = obj as GameObject ?? ((Component)obj).gameObject;
            var all = Tree(go).ToArray();
            bool active = go.activeInHierarchy;
            foreach (var mb in all.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.awoken).ToArray())
            {
                if (active && mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                Send(mb, "OnDestroy");
            }
            go.transform.SetParent(null);
            roots.Remove(go);
            foreach (var g in all)
            {
                g.destroyed = true;
                foreach (var comp in g.components) comp.destroyed = true;
            }
            coroutines.RemoveAll(co => co.owner.destroyed);
        }

        internal static Object Clone(Object original, Transform parent)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasLoading = loading;
            loading = true;
            var copy = CloneTree(source, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent);
            loading = wasLoading;
            if (!loading && copy.activeInHierarchy)
                foreach (var mb in Tree(copy).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray()) Wake(mb);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name);
            roots.Remove(go);
            map[source] = go;
            var rect = (RectTransform)go.transform;
            // Only the local position and sizeDelta carry over to the copy's transform in this
            // stub; Unity's Instantiate copies the whole transform, including rotation and scale.
            rect.localPosition = source.transform.localPosition;
            rect.sizeDelta = ((RectTransform)source.transform).sizeDelta;
            map[source.transform] = rect;
            foreach (var c in source.components.Skip(1)) map[c] = go.AddComponent(c.GetType());
            if (!source.activeSelf) go.SetActive(false);
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Engine).Assembly;
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engineType || f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        f.SetValue(to, Remap(f.GetValue(from), map));
            if (to is Behaviour behaviour) behaviour.enabled = ((Behaviour)from).enabled;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out var mapped)) return mapped;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            // Any value that is neither mapped nor an array is returned as is, so a List or
            // serializable class field is shared by the original and the clone. Unity's
            // Instantiate gives the clone its own copy of such serialized data.
            return value;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.wait = null;
            co.seconds = 0;
            while (co.stack.Count > 0 && !co.owner.destroyed)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Console.Error.WriteLine($"{co.owner.GetType().Name} coroutine: {e}"); more = false; co.stack.Clear(); }
                if (!more) { if (co.stack.Count > 0) co.stack.Pop(); continue; }
                switch (top.Current)
                {
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    case WaitForSeconds w: co.seconds = w.seconds; co.wait = w; return;
                    // Any other yielded value waits exactly one frame, including a Coroutine
                    // returned by StartCoroutine; in Unity that would hold the caller until the
                    // other coroutine ends.
                    default: co.wait = top.Current; return;
                }
            }
            co.done = true;
            coroutines.Remove(co);
        }

        /// <summary>Sets the keys held during the next frame.</summary>
        public static void SetKeys(IEnumerable<KeyCode> keys)
        {
            before.Clear();
            before.UnionWith(held);
            held.Clear();
            held.UnionWith(keys);
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            // Each frame sends only Start and Update here; FixedUpdate and LateUpdate, which Unity
            // sends, never run.
            Time.frameCount++;
            foreach (var source in Live().OfType<AudioSource>()) source.Advance(Time.deltaTime);
            var live = Live().OfType<MonoBehaviour>().Where(m => m.enabled).ToArray();
            foreach (var mb in live.Where(m => !m.started))
            {
                mb.started = true;
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "Start");
            }
            foreach (var mb in live)
                if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "Update");
            foreach (var animation in Live().OfType<Animation>()) animation.Advance(Time.deltaTime);
            foreach (var co in coroutines.ToArray())
            {
                if (co.wait is WaitForEndOfFrame || co.done || !coroutines.Contains(co)) continue;
                if (co.wait is WaitForSeconds && (co.seconds -= Time.deltaTime) > 1e-6) continue;
                Step(co);
            }
            foreach (var co in coroutines.Where(c => c.wait is WaitForEndOfFrame).ToArray()) Step(co);
            if (pendingScene is var (name, additive))
            {
                pendingScene = null;
                Load(name, additive);
            }
        }

        internal static void RequestScene(string name, bool additive) { pendingScene = (name, additive); }

        /// <summary>Ends the scene's objects (all but those kept, unless additive) and builds the named one.</summary>
        public static void Load(string name, bool additive)
        {
            if (!additive)
                foreach (var root in roots.Where(r => !r.keep).ToArray()) Destroy(root);
            Console.WriteLine($"scene {name}");
            var existing = new HashSet<GameObject>(roots);
            loading = true;
            sceneLoader?.Invoke(name);
            loading = false;
            foreach (var mb in roots.Where(r => !existing.Contains(r)).ToArray().SelectMany(Tree)
                         .Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
        }

        /// <summary>Forgets every object, coroutine, key and pending scene (a new run).</summary>
        public static void Reset()
        {
            // the last run's scene objects compare == null (assets held in inactive roots stay usable)
            foreach (var go in roots.Where(r => r.activeSelf).SelectMany(Tree).ToArray())
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            roots.Clear();
            coroutines.Clear();
            held.Clear();
            before.Clear();
            pendingScene = null;
        }

        /// <summary>Sends OnApplicationQuit to every object.</summary>
        public static void Quit()
        {
            foreach (var mb in Live().OfType<MonoBehaviour>()) Send(mb, "OnApplicationQuit");
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float seconds;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
