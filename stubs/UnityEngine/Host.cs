// Stand-in for the Unity engine API (UnityEngine): Time, Input, coroutines, scene loading, and the internal
// Engine that drives the life cycle. EngineHost is not part of Unity: it runs frames for the host program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // Not part of Unity: lets the host program (and tests) run frames, press keys and see the scene.
    public static class EngineHost
    {
        // One frame: a pending scene load, Start and Update of the behaviours, due Invokes, coroutines, and a
        // scene load requested during the frame. Game time advances 1/30 s times Time.timeScale.
        public static void RunFrame() => Engine.RunFrame();

        // RunFrame until Time.time has advanced by at least `seconds` (at least one frame; while Time.timeScale
        // is 0, as many frames as `seconds` of unscaled time).
        public static void RunFor(float seconds)
        {
            double start = Engine.s_Time;
            int frames = 0;
            int unscaledFrames = (int)Math.Ceiling(seconds / Engine.FrameSeconds - 1e-6);
            do
            {
                Engine.RunFrame();
                frames++;
            }
            while (Engine.s_Time - start < seconds - 1e-6 && !(Time.timeScale <= 0f && frames >= unscaledFrames));
        }

        // Live root objects of the loaded scene, in creation order (a copy).
        public static List<GameObject> RootObjects => new List<GameObject>(Engine.s_Roots);

        // Set by Application.Quit().
        public static bool QuitRequested { get; set; }

        // Input.GetKeyDown(key) is true during the next RunFrame only.
        public static void PressKey(KeyCode key) => Engine.s_PendingKeys.Add(key);

        // Destroys all objects, clears the pending scene load, keys, Invokes and coroutines, and resets the clock.
        public static void Reset() => Engine.Reset();
    }

    public static class Time
    {
        public static float time => (float)Engine.s_Time;
        /// <summary>
        /// A fixed step of 1/30 s scaled by timeScale, unlike Unity, where it is the measured
        /// duration of the last frame.
        /// </summary>
        public static float deltaTime => (float)(Engine.FrameSeconds * Engine.s_TimeScale);

        public static float timeScale
        {
            get => Engine.s_TimeScale;
            set => Engine.s_TimeScale = Math.Max(0f, value);
        }
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.s_KeysDown.Contains(key);
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal double m_WaitUntil;
        internal int m_ReadyFrame;
        internal bool m_Finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }
    }

    // isDone may be set from another thread (UnityWebRequest).
    public class AsyncOperation : YieldInstruction
    {
        private volatile bool m_IsDone;

        public bool isDone => m_IsDone;

        internal void SetDone() => m_IsDone = true;
    }

    internal static class Engine
    {
        internal const double FrameSeconds = 1.0 / 30.0;
        private const double Epsilon = 1e-6;

        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods =
            new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static double s_Time;
        internal static float s_TimeScale = 1f;
        internal static int s_FrameCount;
        internal static bool s_Suspended;
        private static long s_InvokeSequence;

        private sealed class PendingInvoke
        {
            internal MonoBehaviour Target;
            internal string Method;
            internal double Due;
            internal long Sequence;
        }

        internal static void RunFrame()
        {
            s_FrameCount++;
            s_Time += FrameSeconds * s_TimeScale;
            s_KeysDown.Clear();
            s_KeysDown.UnionWith(s_PendingKeys);
            s_PendingKeys.Clear();
            try
            {
                SceneManager.PerformPendingLoad();
                MonoBehaviour[] snapshot = s_Behaviours.ToArray();
                foreach (MonoBehaviour b in snapshot)
                {
                    if (!b.m_Started && IsRunning(b))
                    {
                        b.m_Started = true;
                        Call(b, "Start");
                    }
                }

                foreach (MonoBehaviour b in snapshot)
                {
                    if (b.m_Started && IsRunning(b))
                    {
                        // Only Start and Update run in each frame; FixedUpdate, LateUpdate and the
                        // other messages Unity sends are never called in this stub.
                        Call(b, "Update");
                    }
                }

                RunInvokes();
                RunCoroutines();
                SceneManager.PerformPendingLoad();
            }
            finally
            {
                s_KeysDown.Clear();
            }
        }

        private static bool IsRunning(MonoBehaviour b) => !b.m_Destroyed && !b.m_Destroying && b.m_EnabledState;

        internal static void Reset()
        {
            foreach (GameObject go in s_Roots.ToArray())
            {
                Destroy(go);
            }

            s_Roots.Clear();
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingKeys.Clear();
            s_KeysDown.Clear();
            SceneManager.ResetState();
            s_Time = 0;
            s_FrameCount = 0;
            s_TimeScale = 1f;
            s_Suspended = false;
            EngineHost.QuitRequested = false;
            Application.targetFrameRate = -1;
        }

        internal static void RegisterComponent(Component component, bool wake)
        {
            MonoBehaviour mb = component as MonoBehaviour;
            if (mb != null)
            {
                s_Behaviours.Add(mb);
            }

            Behaviour b = component as Behaviour;
            if (wake && b != null)
            {
                Refresh(b);
            }
        }

        // Brings a behaviour's life cycle in line with its object's state: Awake once the object is active,
        // OnEnable / OnDisable as it becomes active and enabled or stops being so. Nothing while a scene is built.
        internal static void Refresh(Behaviour b)
        {
            if (s_Suspended || b.m_Destroyed || b.m_Destroying || b.m_GameObject == null)
            {
                return;
            }

            bool active = b.m_GameObject.activeInHierarchy;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                b.EngineAwake();
                if (b.m_Destroyed || b.m_Destroying)
                {
                    return;
                }

                active = b.m_GameObject.activeInHierarchy;
            }

            bool want = active && b.enabled;
            if (want && !b.m_EnabledState)
            {
                b.m_EnabledState = true;
                b.EngineOnEnable();
            }
            else if (!want && b.m_EnabledState)
            {
                b.m_EnabledState = false;
                b.EngineOnDisable();
            }

            MonoBehaviour mb = b as MonoBehaviour;
            if (!active && mb != null && b.m_Awoken)
            {
                StopCoroutines(mb);
            }
        }

        internal static void RefreshObject(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    Refresh(b);
                }
            }
        }

        internal static void RefreshHierarchy(GameObject go)
        {
            if (s_Suspended || go.m_Destroyed)
            {
                return;
            }

            RefreshObject(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                RefreshHierarchy(child.m_GameObject);
            }
        }

        // Destroys at once: OnDisable and OnDestroy, detach, and mark the object and its descendants destroyed.
        internal static void Destroy(Object obj)
        {
            // Unity's Object.Destroy takes effect only after the current Update loop; here the
            // object is gone as soon as this returns, so later code in the same frame already sees
            // it destroyed.
            if (Object.IsNull(obj) || obj.m_Destroying)
            {
                return;
            }

            Component component = obj as Component;
            if (component is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }

            var objects = new List<GameObject>();
            var components = new List<Component>();
            if (component != null)
            {
                components.Add(component);
            }
            else
            {
                CollectHierarchy((GameObject)obj, objects, components);
            }

            foreach (Object o in objects.Cast<Object>().Concat(components))
            {
                o.m_Destroying = true;
            }

            foreach (Behaviour b in components.OfType<Behaviour>().Where(b => b.m_EnabledState))
            {
                b.m_EnabledState = false;
                b.EngineOnDisable();
            }

            foreach (Behaviour b in components.OfType<Behaviour>().Where(b => b.m_Awoken))
            {
                b.EngineOnDestroy();
            }

            if (component != null)
            {
                RemoveRef(component.m_GameObject.m_Components, component);
            }
            else
            {
                Transform t = ((GameObject)obj).m_Transform;
                if (t.m_Parent != null)
                {
                    RemoveRef(t.m_Parent.m_Children, t);
                }
                else
                {
                    RemoveRef(s_Roots, obj);
                }

                t.m_Parent = null;
            }

            foreach (Component c in components)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    RemoveRef(s_Behaviours, mb);
                    StopCoroutines(mb);
                    CancelInvokes(mb);
                }

                c.m_Destroyed = true;
            }

            foreach (GameObject go in objects)
            {
                RemoveRef(s_Objects, go);
                go.m_Destroyed = true;
            }
        }

        private static void CollectHierarchy(GameObject go, List<GameObject> objects, List<Component> components)
        {
            objects.Add(go);
            components.AddRange(go.m_Components);
            foreach (Transform child in go.m_Transform.m_Children)
            {
                CollectHierarchy(child.m_GameObject, objects, components);
            }
        }

        internal static void RemoveRef(IList list, object item)
        {
            int index = IndexOfRef(list, item);
            if (index >= 0)
            {
                list.RemoveAt(index);
            }
        }

        internal static int IndexOfRef(IList list, object item)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (ReferenceEquals(list[i], item))
                {
                    return i;
                }
            }

            return -1;
        }

        internal static Camera FindMainCamera()
        {
            // Ignores tags: the first enabled camera counts, unlike Unity, which returns only a
            // camera tagged MainCamera.
            foreach (GameObject go in s_Objects)
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.m_Components)
                    {
                        Camera camera = c as Camera;
                        if (camera != null && camera.enabled && !camera.m_Destroyed)
                        {
                            return camera;
                        }
                    }
                }
            }

            return null;
        }

        // Calls an instance method without parameters, public or not, declared on the type or a base class.
        // As in Unity, an exception thrown by the game's method is logged and the frame goes on.
        internal static bool Call(MonoBehaviour target, string methodName)
        {
            MethodInfo method = FindMethod(target.GetType(), methodName);
            if (method == null)
            {
                return false;
            }

            try
            {
                object result = method.Invoke(target, null);
                IEnumerator routine = result as IEnumerator;
                if (methodName == "Start" && routine != null)
                {
                    StartCoroutine(target, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }

            return true;
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> methods;
            if (!s_Methods.TryGetValue(type, out methods))
            {
                methods = new Dictionary<string, MethodInfo>();
                s_Methods[type] = methods;
            }

            MethodInfo method;
            if (!methods.TryGetValue(name, out method))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                    | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
                }

                methods[name] = method;
            }

            return method;
        }

        internal static void AddInvoke(MonoBehaviour target, string methodName, float delay)
        {
            s_Invokes.Add(new PendingInvoke
            {
                Target = target,
                Method = methodName,
                Due = s_Time + delay,
                Sequence = s_InvokeSequence++
            });
        }

        internal static void CancelInvokes(MonoBehaviour target) => s_Invokes.RemoveAll(i => ReferenceEquals(i.Target, target));

        private static void RunInvokes()
        {
            List<PendingInvoke> due = s_Invokes.Where(i => s_Time >= i.Due - Epsilon)
                .OrderBy(i => i.Due).ThenBy(i => i.Sequence).ToList();
            foreach (PendingInvoke invoke in due)
            {
                if (!s_Invokes.Remove(invoke) || invoke.Target.m_Destroyed)
                {
                    continue;
                }

                if (!Call(invoke.Target, invoke.Method))
                {
                    Debug.LogError("Trying to Invoke method: " + invoke.Target.GetType().Name + "." + invoke.Method
                        + " couldn't be called.");
                }
            }
        }

        // As in Unity, the coroutine runs at once up to its first yield.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException("routine");
            }

            if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name
                    + "' is inactive!");
                return null;
            }

            Coroutine coroutine = new Coroutine(owner, routine);
            s_Coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in s_Coroutines)
            {
                if (ReferenceEquals(coroutine.m_Owner, owner))
                {
                    coroutine.m_Finished = true;
                }
            }
        }

        // Each coroutine advances at most once a frame; passes repeat so that one waiting for a coroutine that
        // ended later in the list still resumes in this frame.
        private static void RunCoroutines()
        {
            Coroutine[] snapshot = s_Coroutines.ToArray();
            var stepped = new HashSet<Coroutine>();
            for (bool progress = true; progress;)
            {
                progress = false;
                foreach (Coroutine coroutine in snapshot)
                {
                    MonoBehaviour owner = coroutine.m_Owner;
                    if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
                    {
                        coroutine.m_Finished = true;
                    }

                    if (!coroutine.m_Finished && !stepped.Contains(coroutine) && IsReady(coroutine))
                    {
                        stepped.Add(coroutine);
                        Step(coroutine);
                        progress = true;
                    }
                }
            }

            s_Coroutines.RemoveAll(c => c.m_Finished);
        }

        // Every wait lasts at least until the next frame.
        private static bool IsReady(Coroutine coroutine)
        {
            if (s_FrameCount < coroutine.m_ReadyFrame)
            {
                return false;
            }

            object wait = coroutine.m_Wait;
            AsyncOperation operation = wait as AsyncOperation;
            Coroutine other = wait as Coroutine;
            if (wait is WaitForSeconds)
            {
                return s_Time >= coroutine.m_WaitUntil - Epsilon;
            }

            if (operation != null)
            {
                return operation.isDone;
            }

            return other == null || other.m_Finished;
        }

        // Runs the coroutine to its next yield; a yielded IEnumerator runs as a sub-coroutine to its end first.
        private static void Step(Coroutine coroutine)
        {
            while (!coroutine.m_Finished)
            {
                if (coroutine.m_Stack.Count == 0)
                {
                    coroutine.m_Finished = true;
                    return;
                }

                IEnumerator top = coroutine.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    coroutine.m_Finished = true;
                    return;
                }

                if (!more)
                {
                    coroutine.m_Stack.Pop();
                    continue;
                }

                object yielded = top.Current;
                IEnumerator nested = yielded as IEnumerator;
                if (nested != null)
                {
                    coroutine.m_Stack.Push(nested);
                    continue;
                }

                WaitForSeconds seconds = yielded as WaitForSeconds;
                coroutine.m_Wait = yielded;
                coroutine.m_ReadyFrame = s_FrameCount + 1;
                coroutine.m_WaitUntil = seconds != null ? s_Time + seconds.m_Seconds : 0;
                return;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        private static string s_Pending;
        private static string s_Loaded = string.Empty;

        // Not part of Unity: the host registers, for each scene name, what Unity's scene file would hold.
        // The builder makes and wires the scene's objects; they wake (Awake, OnEnable) after it returns.
        public static void RegisterSceneBuilder(string name, Action build)
        {
            s_Builders[name] = build ?? throw new ArgumentNullException("build");
        }

        // Loads at the start of the next frame, or at the end of the current one when called during a frame.
        public static void LoadScene(string sceneName)
        {
            if (sceneName == null || !s_Builders.ContainsKey(sceneName))
            {
                // Throws in this stub; Unity only logs an error and loads nothing.
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded: no builder was registered "
                    + "for it (SceneManager.RegisterSceneBuilder).");
            }

            s_Pending = sceneName;
        }

        // Not part of Unity: the name of the scene loaded last ("" before the first load), for the host.
        public static string LoadedSceneName => s_Loaded;

        internal static void ResetState()
        {
            s_Pending = null;
            s_Loaded = string.Empty;
        }

        internal static void PerformPendingLoad()
        {
            if (s_Pending == null)
            {
                return;
            }

            string name = s_Pending;
            s_Pending = null;
            // Every root object is destroyed, with no exception for objects kept across loads by
            // DontDestroyOnLoad as Unity makes.
            foreach (GameObject go in Engine.s_Roots.ToArray())
            {
                Object.Destroy(go);
            }

            s_Loaded = name;
            Engine.s_Suspended = true;
            try
            {
                s_Builders[name]();
            }
            finally
            {
                Engine.s_Suspended = false;
            }

            foreach (GameObject go in Engine.s_Objects.ToArray())
            {
                if (!go.m_Destroyed)
                {
                    Engine.RefreshObject(go);
                }
            }
        }
    }
}
