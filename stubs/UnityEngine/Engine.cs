// Stand-in for Unity's player loop (not a Unity API: the host example and the tests drive it). One frame is 1/30 s of
// game time times Time.timeScale. Each frame runs Start for new behaviours, FixedUpdate, Update, coroutines, Invoke
// timers, LateUpdate, end-of-frame coroutines, pending destroys and a pending scene load, in that order.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Invocation> _invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> _destroys = new List<KeyValuePair<Object, float>>();
        static bool _inFrame;
        static bool _endOfFrame;
        internal static bool _loading;

        internal static bool InFrame { get { return _inFrame; } }

        // Exceptions thrown by game code inside the loop, printed and kept (Unity logs them and goes on).
        public static readonly List<Exception> exceptions = new List<Exception>();

        // Other stand-ins clear their own host state here.
        public static event Action Resetting;

        class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float due;
        }

        static readonly List<Action> _posted = new List<Action>();

        // Host hook: runs the action in the next frame, before Update, as an input event (an NGUI click) is.
        public static void Post(Action action) { _posted.Add(action); }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n && !Application.isQuit; i++)
                RunFrame();
        }

        static void RunFrame()
        {
            _inFrame = true;
            Time.frameCount++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (!mb._destroyed && !mb._started && mb.isActiveAndEnabled)
                {
                    mb._started = true;
                    Call(mb, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame here, whatever the frame length, while Unity
            // runs it zero or more times per frame to keep a fixed step of Time.fixedDeltaTime.
            Each("FixedUpdate");
            foreach (Action a in _posted.ToArray())
            {
                _posted.Remove(a);
                try { a(); }
                catch (Exception e) { Report(e is System.Reflection.TargetInvocationException ? e.InnerException : e); }
            }
            Each("Update");
            StepCoroutines(false);
            RunInvokes();
            Each("LateUpdate");
            _endOfFrame = true;
            StepCoroutines(true);
            _endOfFrame = false;
            RunDestroys();
            _inFrame = false;
            if (Application.isQuit)
                Shutdown();
            Application.FinishPendingLoad();
            Input.EndFrame();
        }

        /// <summary>
        /// Quitting unloads the scene, so behaviours get OnDisable and OnDestroy, but no
        /// OnApplicationQuit message is sent, unlike Unity, which sends it to behaviours before the
        /// player quits.
        /// </summary>
        internal static void Shutdown()
        {
            UnloadScene();
            PlayerPrefs.Save();
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (!mb._destroyed && mb._started && mb.isActiveAndEnabled)
                    Call(mb, message);
            }
        }

        static readonly Dictionary<KeyValuePair<Type, string>, System.Reflection.MethodInfo> _methods = new Dictionary<KeyValuePair<Type, string>, System.Reflection.MethodInfo>();

        static void Call(MonoBehaviour mb, string message)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(mb.GetType(), message);
            System.Reflection.MethodInfo m;
            if (!_methods.TryGetValue(key, out m))
            {
                m = Messages.Find(mb.GetType(), message);
                if (m != null && m.GetParameters().Length != 0)
                    m = null;
                _methods[key] = m;
            }
            if (m == null)
                return;
            try
            {
                // Any loop message that returns an IEnumerator is started as a coroutine here,
                // Awake, Update and LateUpdate included, while Unity refuses an Awake, Update,
                // FixedUpdate or LateUpdate written as a coroutine and logs a script error for it.
                object r = m.Invoke(mb, null);
                if (r is IEnumerator)
                    mb.StartCoroutine((IEnumerator)r);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        public static void Report(Exception e)
        {
            exceptions.Add(e);
            Console.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static void Register(GameObject go) { _objects.Add(go); }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in _objects.ToArray())
            {
                if (!go._destroyed && !go.IsAsset)
                    yield return go;
            }
        }

        // Host hook: the components of that type on objects of the current scene, in the order they were made.
        public static List<Component> FindComponents(Type type)
        {
            List<Component> found = new List<Component>();
            foreach (GameObject go in LiveObjects())
            {
                foreach (Component c in go._components)
                {
                    if (!c._destroyed && type.IsInstanceOfType(c))
                        found.Add(c);
                }
            }
            return found;
        }

        internal static void Adopt(MonoBehaviour mb) { _behaviours.Add(mb); }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
                return;
            _behaviours.Add(mb);
            Sync(mb);
        }

        // Runs Awake/OnEnable/OnDisable for the behaviours under go whose active state changed.
        internal static void RefreshActive(GameObject go)
        {
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
                Sync(mb);
        }

        static void Sync(MonoBehaviour mb)
        {
            if (_loading || mb._destroyed)
                return;
            bool active = mb.gameObject.activeInHierarchy;
            if (active && !mb._awoken)
            {
                mb._awoken = true;
                Call(mb, "Awake");
                if (mb._destroyed)
                    return;
            }
            bool should = active && mb._enabled;
            if (should && !mb._onEnabled)
            {
                mb._onEnabled = true;
                Call(mb, "OnEnable");
            }
            else if (!should && mb._onEnabled)
            {
                mb._onEnabled = false;
                Call(mb, "OnDisable");
            }
            if (!active)
                StopCoroutines(mb);
        }

        internal static void FinishLoading(int firstBehaviour)
        {
            _loading = false;
            for (int i = firstBehaviour; i < _behaviours.Count; i++)
                Sync(_behaviours[i]);
        }

        internal static int BehaviourCount { get { return _behaviours.Count; } }

        // Destroys every object of the current scene (prefab assets stay).
        internal static void UnloadScene()
        {
            foreach (GameObject go in _objects.ToArray())
            {
                if (!go._destroyed && !go.IsAsset && go.transform.parent == null)
                    DestroyNow(go);
            }
            _destroys.Clear();
            _invokes.Clear();
        }

        // ---- coroutines

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            _coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c._wait = null;
            c._endOfFrame = false;
            try
            {
                if (!c._routine.MoveNext())
                {
                    c._done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c._done = true;
                Report(e);
                return;
            }
            object y = c._routine.Current;
            c._resumeFrame = Time.frameCount + 1;
            c._resumeTime = 0f;
            if (y is WaitForSeconds)
                c._resumeTime = Time.time + ((WaitForSeconds)y).seconds;
            else if (y is WaitForEndOfFrame)
            {
                c._endOfFrame = true;
                c._resumeFrame = _endOfFrame || !_inFrame ? Time.frameCount + 1 : Time.frameCount;
            }
            else if (y is Coroutine || y is WWW || y is AsyncOperation)
                c._wait = y;
            else if (y is IEnumerator)
                c._wait = Start(c._owner, (IEnumerator)y);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c._done || c._endOfFrame != endOfFrame)
                return false;
            if (c._wait != null)
            {
                if (c._wait is Coroutine) return ((Coroutine)c._wait)._done;
                if (c._wait is WWW) return ((WWW)c._wait).isDone;
                return ((AsyncOperation)c._wait).isDone;
            }
            return Time.frameCount >= c._resumeFrame && Time.time >= c._resumeTime;
        }

        static void StepCoroutines(bool endOfFrame)
        {
            // A parent waiting on a child that ends in this pass resumes in the same frame, as in Unity.
            for (int pass = 0; pass < 8; pass++)
            {
                bool stepped = false;
                foreach (Coroutine c in _coroutines.ToArray())
                {
                    if (Ready(c, endOfFrame) && (c._wait != null || endOfFrame || c._steppedFrame != Time.frameCount))
                    {
                        c._steppedFrame = Time.frameCount;
                        Step(c);
                        stepped = true;
                    }
                }
                _coroutines.RemoveAll(x => x._done);
                // After eight passes the loop stops even if more coroutines have become ready, so
                // a chain of finishing child coroutines deeper than that resumes in later frames;
                // Unity has no such cap.
                if (!stepped)
                    break;
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in _coroutines)
            {
                if (c._owner == owner)
                    c._done = true;
            }
        }

        // ---- Invoke

        internal static void AddInvoke(MonoBehaviour target, string method, float time)
        {
            Invocation inv = new Invocation();
            inv.target = target;
            inv.method = method;
            inv.due = Time.time + time;
            _invokes.Add(inv);
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            _invokes.RemoveAll(i => i.target == target && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in _invokes.ToArray())
            {
                if (inv.target._destroyed)
                {
                    _invokes.Remove(inv);
                    continue;
                }
                if (Time.time < inv.due)
                    continue;
                _invokes.Remove(inv);
                if (!Messages.Call(inv.target, inv.method, null))
                    Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
            }
        }

        // ---- destroy

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj._destroyPending)
                return;
            obj._destroyPending = true;
            _destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> d in _destroys.ToArray())
            {
                if (d.Value <= Time.time + 0.0001f)
                {
                    _destroys.Remove(d);
                    DestroyNow(d.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed)
                return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
                    Dispose(mb);
                foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                {
                    foreach (Component c in t.gameObject._components)
                        c._destroyed = true;
                    t.gameObject._destroyed = true;
                    _objects.Remove(t.gameObject);
                }
                if (go.transform._parent != null)
                    go.transform._parent._children.Remove(go.transform);
                return;
            }
            // Destroying a Transform is silently ignored here; Unity also keeps the Transform, but
            // it logs an error saying to destroy the GameObject instead.
            if (obj is Transform)
                return;
            if (obj is MonoBehaviour)
                Dispose((MonoBehaviour)obj);
            obj._destroyed = true;
        }

        static void Dispose(MonoBehaviour mb)
        {
            if (mb._destroyed)
                return;
            if (mb._onEnabled)
            {
                mb._onEnabled = false;
                Call(mb, "OnDisable");
            }
            if (mb._awoken)
                Call(mb, "OnDestroy");
            mb._destroyed = true;
            StopCoroutines(mb);
            _behaviours.Remove(mb);
        }

        // Drops every object, scene, asset, pref and input state: a fresh engine, for tests.
        public static void Reset()
        {
            foreach (GameObject go in _objects.ToArray())
            {
                if (!go._destroyed && go.transform.parent == null)
                    DestroyNow(go);
            }
            _objects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _destroys.Clear();
            _posted.Clear();
            _methods.Clear();
            exceptions.Clear();
            _inFrame = false;
            _loading = false;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            Resources.Reset();
            Application.Reset();
            WWW.Reset();
            AndroidJavaClass.Reset();
            if (Resetting != null)
                Resetting();
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;
        internal bool _onEnabled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.Start(this, routine);
        }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal readonly IEnumerator _routine;
        internal object _wait;
        internal bool _endOfFrame;
        internal bool _done;
        internal int _resumeFrame;
        internal float _resumeTime;
        internal int _steppedFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _routine = routine;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
