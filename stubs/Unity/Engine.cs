// A stand-in for the Unity engine: the player loop (Awake, Start, FixedUpdate, Update, coroutines,
// end-of-frame destruction and scene changes) and the few calls the host program drives it with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        [NonSerialized] internal Action awake, start, update, fixedUpdate;

        /// <summary>
        /// When the object is inactive, this stub writes an ordinary log message and returns null;
        /// Unity also returns null, but it logs that message as an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopAllCoroutines() { foreach (var c in Engine.Coroutines.Where(c => c.owner == this)) c.done = true; }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        internal abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _until;
        public WaitForSecondsRealtime(float time) { _until = Time.realtimeSinceStartup + time; }
        internal override bool keepWaiting => Time.realtimeSinceStartup < _until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        internal override bool keepWaiting => !_predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new();
        internal object waitingOn;
        internal long yieldedAt;
        internal int yieldedFrame;
        internal bool done;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Here deltaTime is fixed: 1/60 s in Update and 0.02 s inside FixedUpdate. Unity measures
        /// each frame's real duration, so Update sees values that vary from frame to frame.
        /// </summary>
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
        /// <summary>
        /// Real time since startup is just game time here, and it advances 1/60 s on each Frame
        /// call. So WaitForSecondsRealtime counts simulated frames, while in Unity it follows the
        /// wall clock and ignores the time scale.
        /// </summary>
        internal static float realtimeSinceStartup => time;
        internal static int frameCount { get; set; }
    }

    /// <summary>The host's side of the stand-in: scenes, the frame loop, assets and the pointer.</summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        internal const float FixedTime = 0.02f;

        private static readonly Dictionary<string, Action> Scenes = new(StringComparer.OrdinalIgnoreCase);
        private static readonly List<GameObject> Objects = new();
        private static readonly List<MonoBehaviour> Behaviours = new();
        internal static readonly List<Coroutine> Coroutines = new();
        internal static readonly List<Object> DestroyQueue = new();
        private static string _pendingScene;
        private static bool _building;
        private static float _fixedAccumulator;
        private static long _tick;

        /// <summary>True once Application.Quit has been called.</summary>
        public static bool Quitting { get; internal set; }
        /// <summary>The UI object under the host's pointer, which GraphicRaycaster reports.</summary>
        public static GameObject PointerOver { get; set; }
        public static string ActiveScene { get; private set; }

        public static void RegisterScene(string name, Action build) => Scenes[name] = build;

        internal static void RequestScene(string name)
        {
            if (!Scenes.ContainsKey(name))
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            _pendingScene = name;
        }

        /// <summary>Destroys the current scene's objects and builds the named one, at once.</summary>
        public static void LoadScene(string name)
        {
            Reset();
            _building = true;
            try { Scenes[name](); }
            finally { _building = false; }
            ActiveScene = Scenes.Keys.First(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase));
            foreach (var go in Objects.ToList()) AwakeTree(go);
        }

        /// <summary>Destroys every object but the assets, and forgets a quit.</summary>
        public static void Reset()
        {
            foreach (var go in Objects.Where(g => g.transform.parent is null).ToList()) DestroyNow(go);
            Compact();
            Coroutines.Clear();
            DestroyQueue.Clear();
            _pendingScene = null;
            PointerOver = null;
            Quitting = false;
        }

        /// <summary>Marks a prefab's hierarchy as an asset: never updated or found, kept across scenes.</summary>
        public static void Asset(GameObject root)
        {
            root.asset = true;
            Objects.Remove(root);
            foreach (var c in root.components) if (c is MonoBehaviour mb) Behaviours.Remove(mb);
            foreach (Transform child in root.transform) Asset(child.gameObject);
        }

        /// <summary>Drops destroyed objects from the lists in one pass.</summary>
        private static void Compact()
        {
            Objects.RemoveAll(g => g.destroyed);
            Behaviours.RemoveAll(b => b.destroyed);
        }

        internal static IEnumerable<GameObject> Live() => Objects.Where(g => !g.destroyed);

        internal static void Created(GameObject go) => Objects.Add(go);

        internal static void ComponentAdded(Component c)
        {
            if (c is not MonoBehaviour mb) return;
            Bind(mb);
            if (c.gameObject.asset) return;
            Behaviours.Add(mb);
            if (!_building && c.gameObject.activeInHierarchy) Awake(mb);
        }

        internal static void Activated(GameObject go) { if (!_building && !go.asset) AwakeTree(go); }

        internal static void Deactivated(GameObject go)
        {
            foreach (var c in Coroutines.Where(c => !c.owner.gameObject.activeInHierarchy)) c.done = true;
            // As in Unity, an animator whose object goes inactive forgets its bools and stops its clips.
            void Rebind(Transform t)
            {
                foreach (var animator in t.gameObject.components.OfType<Animator>()) animator.Rebind();
                foreach (Transform child in t) Rebind(child);
            }
            Rebind(go.transform);
        }

        private static void AwakeTree(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToList()) if (c is MonoBehaviour mb) Awake(mb);
            foreach (Transform child in go.transform) AwakeTree(child.gameObject);
        }

        private static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Call(mb.awake);
        }

        private static readonly Dictionary<(System.Type, string), MethodInfo> Messages = new();

        private static MethodInfo Message(System.Type type, string name)
        {
            if (Messages.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
            return Messages[(type, name)] = m;
        }

        private static void Bind(MonoBehaviour mb)
        {
            Action Make(string name)
            {
                var m = Message(mb.GetType(), name);
                if (m == null) return null;
                if (m.ReturnType == typeof(IEnumerator)) return () => mb.StartCoroutine((IEnumerator)m.Invoke(mb, null));
                return (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
            }
            mb.awake = Make("Awake");
            mb.start = Make("Start");
            mb.update = Make("Update");
            mb.fixedUpdate = Make("FixedUpdate");
        }

        /// <summary>Calls the named method on each of the object's behaviours that has it, as Unity's SendMessage does.</summary>
        internal static void SendMessage(GameObject go, string name)
        {
            // Unity's SendMessage requires a receiver by default and logs an error when no
            // behaviour has the method. This stub stays silent in that case, and it finds only
            // methods that take no parameters.
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                if (Message(mb.GetType(), name) is { } m) Call(() => m.Invoke(mb, null));
        }

        private static void Call(Action action)
        {
            if (action == null) return;
            try { action(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException { InnerException: { } inner } ? inner : e); }
        }

        private static IEnumerable<MonoBehaviour> Running() =>
            Behaviours.ToList().Where(mb => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy);

        private static void RunStarts()
        {
            bool any;
            do
            {
                any = false;
                foreach (var mb in Running().Where(mb => mb.awoken && !mb.started))
                {
                    mb.started = true;
                    any = true;
                    Call(mb.start);
                }
            } while (any);
        }

        /// <summary>Runs one frame of 1/60 s of game time.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            _fixedAccumulator += FrameTime;
            // Fixed steps follow simulated time only. With 1/60 s frames and 0.02 s steps, frame 1
            // holds 0.0167 and runs no step. Frame 2 reaches 0.0333, runs one step and keeps
            // 0.0133. Frame 3 reaches 0.03, runs one step and keeps 0.01. The 1e-6 tolerance lets
            // a sum that ought to equal 0.02 still count as a step.
            while (_fixedAccumulator >= FixedTime - 1e-6f)
            {
                _fixedAccumulator -= FixedTime;
                Time.deltaTime = FixedTime;
                RunStarts();
                _tick++;
                foreach (var mb in Running().Where(mb => mb.started)) Call(mb.fixedUpdate);
                Resume(c => c.waitingOn is WaitForFixedUpdate);
            }

            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            RunStarts();
            _tick++;
            foreach (var mb in Running().Where(mb => mb.started)) Call(mb.update);
            Resume(c => c.waitingOn is not (WaitForFixedUpdate or WaitForEndOfFrame));
            Animator.EndClips();
            _tick++;
            Resume(c => c.waitingOn is WaitForEndOfFrame);

            foreach (var obj in DestroyQueue.ToList()) DestroyNow(obj);
            DestroyQueue.Clear();
            Compact();
            Input.EndFrame();
            if (_pendingScene != null) LoadScene(_pendingScene);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = owner };
            coroutine.stack.Push(routine);
            Coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        /// <summary>
        /// Fixed-update and end-of-frame waits end at the next such phase; every other wait is
        /// checked after Update, at the earliest on the next frame.
        /// </summary>
        private static bool Ready(Coroutine c) => c.waitingOn switch
        {
            WaitForFixedUpdate or WaitForEndOfFrame => c.yieldedAt < _tick,
            _ when c.yieldedFrame >= Time.frameCount => false,
            Coroutine other => other.done,
            CustomYieldInstruction custom => !custom.keepWaiting,
            _ => true
        };

        private static void Resume(Func<Coroutine, bool> phase)
        {
            foreach (var c in Coroutines.ToList())
            {
                if (c.done || !c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (phase(c) && Ready(c)) Step(c);
            }
            Coroutines.RemoveAll(c => c.done);
        }

        private static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested and not CustomYieldInstruction)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingOn = current;
                c.yieldedAt = _tick;
                c.yieldedFrame = Time.frameCount;
                return;
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                go.transform._parent?.children.Remove(go.transform);
                go.transform._parent = null;
                foreach (var c in go.components) c.destroyed = true;
                go.destroyed = true;
                if (PointerOver == go) PointerOver = null;
            }
            else if (obj is Component c and not Transform)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else if (obj is not Component)
            {
                obj.destroyed = true;
            }
        }

        // ---- Instantiate ----

        private static readonly Dictionary<System.Type, FieldInfo[]> CopiedFields = new();

        private static FieldInfo[] FieldsOf(System.Type type)
        {
            if (CopiedFields.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                var stub = t.Assembly == typeof(Engine).Assembly;
                // For script types outside the stub assembly, only public fields are copied. A
                // private field marked SerializeField therefore keeps its default in the clone,
                // whereas Unity's Instantiate copies it.
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsNotSerialized && !f.IsInitOnly && (stub || f.IsPublic)));
            }
            return CopiedFields[type] = list.ToArray();
        }

        internal static Object Clone(Object original, Transform parent, (Vector3 position, Quaternion rotation)? pose)
        {
            // Unity's Instantiate clones any UnityEngine.Object, such as a material. This stub
            // throws for anything that is not a GameObject or a Component.
            if (original is not GameObject && original is not Component)
                throw new ArgumentException("Instantiate takes a GameObject or a Component here");
            var map = new Dictionary<Object, Object>();
            var source = original as GameObject ?? ((Component)original).gameObject;
            var root = CloneTree(source, map);
            root.name = source.name + "(Clone)";

            object Remap(object value)
            {
                switch (value)
                {
                    case null: return null;
                    case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                    case Delegate d when d.Target is Object t && map.TryGetValue(t, out var target):
                        return Delegate.CreateDelegate(d.GetType(), target, d.Method);
                    case Array array:
                        var newArray = (Array)array.Clone();
                        for (var i = 0; i < newArray.Length; i++) newArray.SetValue(Remap(array.GetValue(i)), i);
                        return newArray;
                    case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                        var newList = (IList)Activator.CreateInstance(value.GetType());
                        foreach (var item in list) newList.Add(Remap(item));
                        return newList;
                }
                var type = value.GetType();
                if (type.IsClass && type.Assembly == typeof(Engine).Assembly && type != typeof(Material) && type != typeof(Sprite))
                {
                    var copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(value, null);
                    foreach (var f in FieldsOf(type)) f.SetValue(copy, Remap(f.GetValue(value)));
                    return copy;
                }
                return value;
            }

            foreach (var (from, to) in map.ToList())
                if (from is Component)
                    foreach (var f in FieldsOf(from.GetType()))
                        f.SetValue(to, Remap(f.GetValue(from)));

            if (parent) root.transform.SetParent(parent, false);
            if (pose is { } p)
            {
                root.transform.position = p.position;
                root.transform.rotation = p.rotation;
            }
            if (!_building) AwakeTree(root);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, true) { tag = source.tag, layer = source.layer };
            if (!source.activeSelf) typeof(GameObject).GetField("_activeSelf", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(go, false);
            map[source] = go;
            foreach (var c in source.components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            Objects.Add(go);
            foreach (var mb in go.components.OfType<MonoBehaviour>())
            {
                Bind(mb);
                Behaviours.Add(mb);
            }
            foreach (Transform child in source.transform)
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform._parent = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The switch happens at the end of the frame; the name is matched without regard to case.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
    }
}
