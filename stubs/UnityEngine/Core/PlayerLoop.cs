// Stand-in for Unity's player loop (not a Unity type): runs frames of messages, coroutines, invokes and destroys; drives Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class PlayerLoop
    {
        const int WaitFrame = 0, WaitSeconds = 1, WaitFixed = 2, WaitEnd = 3, WaitNested = 4, WaitHook = 5;
        const double Epsilon = 1e-5;

        sealed class InvokeEntry
        {
            public MonoBehaviour target;
            public MethodInfo method;
            public double due;
            public float rate;
            public bool cancelled;
        }

        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        // Unscaled seconds one frame lasts.
        public static float FrameTime { get; set; } = 0.02f;

        public static void Reset()
        {
            foreach (GameObject go in GameObject.s_All.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null)
                    go.DestroyNow();
            GameObject.s_All.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroy.Clear();
            Application.ResetLogCallbacks();
            Time.Reset();
            GUI.Reset();
            FrameTime = 0.02f;
        }

        public static void Frame()
        {
            Time.s_FrameCount++;
            Time.s_UnscaledDeltaTime = FrameTime;
            Time.s_UnscaledTime += FrameTime;
            Time.s_DeltaTime = FrameTime * Time.timeScale;
            Time.s_Time += Time.s_DeltaTime;
            RunStarts();
            // This runs every fixed step that is due, however many there are. Unity caps the
            // catch-up with Time.maximumDeltaTime, which this stub lacks.
            while (Time.fixedDeltaTime > 0f && Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + Epsilon)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixedStep = true;
                try
                {
                    RunMessage("FixedUpdate");
                    RunCoroutines(WaitFixed);
                }
                finally
                {
                    Time.s_InFixedStep = false;
                }
            }
            RunStarts();
            RunMessage("Update");
            NavMeshAgent.Walk(Time.deltaTime);
            AsyncOperation.Tick();
            RunCoroutines(WaitFrame);
            RunInvokes();
            RunMessage("LateUpdate");
            GUI.BeginFrame();
            // OnGUI runs once per frame here. Unity calls it at least twice per frame, for its
            // layout and repaint events, and again for each input event.
            RunMessage("OnGUI");
            RunCoroutines(WaitEnd);
            RunDestroys();
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++)
                Frame();
        }

        public static void RunSeconds(float seconds)
        {
            double end = Time.s_UnscaledTime + seconds - Epsilon;
            while (Time.s_UnscaledTime < end)
                Frame();
        }

        public static bool RunUntil(Func<bool> cond, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (cond())
                    return true;
                Frame();
            }
            return cond();
        }

        public static void Quit()
        {
            // This only sends OnApplicationQuit. On quitting, Unity also goes on to disable and
            // destroy the scene's objects, which this stub leaves alive.
            SendToAll("OnApplicationQuit", null);
        }

        // Sends a message (with an optional argument) to every script on an active object, e.g. OnApplicationPause(true).
        public static void SendToAll(string message, object value)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
                    SendTo(mb, message, value);
        }

        // For Application.LoadLevel*: destroys the loaded scene's objects (not those kept by DontDestroyOnLoad).
        public static void DestroySceneObjects()
        {
            foreach (GameObject go in GameObject.s_All.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroyOnLoad)
                    go.DestroyNow();
        }

        // For Application.LoadLevel*: restarts timeSinceLevelLoad and sends OnLevelWasLoaded(level).
        public static void LevelWasLoaded(int level)
        {
            Time.s_LevelLoadTime = Time.s_Time;
            SendToAll("OnLevelWasLoaded", level);
        }

        static void RunStarts()
        {
            bool started = true;
            while (started)
            {
                started = false;
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (mb.m_Started || !mb.m_Live || mb.m_Destroyed)
                        continue;
                    mb.m_Started = true;
                    started = true;
                    IEnumerator routine = CallMessage(mb, "Start") as IEnumerator;
                    if (routine != null && !mb.m_Destroyed)
                        StartCoroutine(mb, routine, "Start");
                }
            }
        }

        static void RunMessage(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (mb.m_Live && mb.m_Started && !mb.m_Destroyed)
                    CallMessage(mb, message);
        }

        static void RunDestroys()
        {
            for (int i = 0; i < s_PendingDestroy.Count; i++)
            {
                KeyValuePair<Object, double> p = s_PendingDestroy[i];
                if (p.Value > Time.s_Time + Epsilon)
                    continue;
                s_PendingDestroy.RemoveAt(i--);
                if (!p.Key.m_Destroyed)
                    p.Key.DestroyNow();
            }
        }

        internal static void Unregister(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
                return;
            s_Behaviours.Remove(mb);
            CancelInvoke(mb, null);
            StopCoroutines(mb, null);
        }

        static MethodInfo[] Methods(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!s_Methods.TryGetValue(type, out byName))
                s_Methods[type] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] found;
            if (!byName.TryGetValue(name, out found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                            list.Add(m);
                byName[name] = found = list.ToArray();
            }
            return found;
        }

        static MethodInfo Method0(Type type, string name)
        {
            foreach (MethodInfo m in Methods(type, name))
                if (m.GetParameters().Length == 0)
                    return m;
            return null;
        }

        // Picks the overload Unity's messages would: one taking the value, else one taking nothing.
        static MethodInfo Pick(Type type, string name, object value, out object[] args)
        {
            args = null;
            MethodInfo[] all = Methods(type, name);
            if (value != null)
                foreach (MethodInfo m in all)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(value))
                    {
                        args = new object[] { value };
                        return m;
                    }
                }
            foreach (MethodInfo m in all)
                if (m.GetParameters().Length == 0)
                    return m;
            if (value != null || all.Length == 0)
                return null;
            Type pt = all[0].GetParameters()[0].ParameterType;
            args = new object[] { pt.IsValueType ? Activator.CreateInstance(pt) : null };
            return all[0];
        }

        static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static object CallMessage(Behaviour b, string message)
        {
            MethodInfo m = Method0(b.GetType(), message);
            return m == null ? null : Call(b, m, null);
        }

        internal static bool SendTo(MonoBehaviour mb, string methodName, object value)
        {
            object[] args;
            MethodInfo m = Pick(mb.GetType(), methodName, value, out args);
            if (m == null)
                return false;
            Call(mb, m, args);
            return true;
        }

        internal static IEnumerator CallForRoutine(MonoBehaviour mb, string methodName, object value)
        {
            object[] args;
            MethodInfo m = Pick(mb.GetType(), methodName, value, out args);
            IEnumerator routine = m == null ? null : Call(mb, m, args) as IEnumerator;
            if (routine == null)
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return routine;
        }

        internal static void AddInvoke(MonoBehaviour mb, string methodName, float time, float repeatRate)
        {
            MethodInfo m = Method0(mb.GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            s_Invokes.Add(new InvokeEntry { target = mb, method = m, due = Time.s_Time + time, rate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string methodName)
        {
            foreach (InvokeEntry e in s_Invokes)
                if (e.target == (object)mb && (methodName == null || e.method.Name == methodName))
                    e.cancelled = true;
            s_Invokes.RemoveAll(e => e.cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour mb, string methodName)
        {
            foreach (InvokeEntry e in s_Invokes)
                if (e.target == (object)mb && (methodName == null || e.method.Name == methodName))
                    return true;
            return false;
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.cancelled || Time.s_Time + Epsilon < e.due)
                    continue;
                if (e.rate < 0f)
                {
                    e.cancelled = true;
                    s_Invokes.Remove(e);
                }
                else
                {
                    e.due = e.rate > 0f ? e.due + e.rate : Time.s_Time;
                }
                Call(e.target, e.method, null);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_Owner = mb, m_Routine = routine, m_MethodName = methodName };
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (co.m_Done)
                return;
            if (!more)
            {
                Finish(co);
                return;
            }
            object y = co.m_Routine.Current;
            co.m_YieldFrame = Time.s_FrameCount;
            co.m_WaitObj = y;
            co.m_Wait = WaitFrame;
            Coroutine inner = y as Coroutine;
            if (y is WaitForSeconds)
            {
                co.m_Wait = WaitSeconds;
                co.m_ResumeTime = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
            }
            else if (y is WaitForFixedUpdate)
                co.m_Wait = WaitFixed;
            else if (y is WaitForEndOfFrame)
                co.m_Wait = WaitEnd;
            else if (inner != null && !inner.m_Done)
            {
                co.m_Wait = WaitNested;
                inner.m_Waiters.Add(co);
            }
            else if (y is IYieldWait)
                co.m_Wait = WaitHook;
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_Coroutines.Remove(co);
            foreach (Coroutine w in co.m_Waiters.ToArray())
                if (!w.m_Done && w.m_WaitObj == co)
                    Step(w);
            co.m_Waiters.Clear();
        }

        static void RunCoroutines(int phase)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done)
                    continue;
                bool later = Time.s_FrameCount > co.m_YieldFrame;
                bool ready = false;
                switch (co.m_Wait)
                {
                    case WaitFrame:
                        ready = phase == WaitFrame && later;
                        break;
                    case WaitSeconds:
                        ready = phase == WaitFrame && later && Time.s_Time + Epsilon >= co.m_ResumeTime;
                        break;
                    case WaitHook:
                        ready = phase == WaitFrame && later && !((IYieldWait)co.m_WaitObj).keepWaiting;
                        break;
                    case WaitFixed:
                        ready = phase == WaitFixed;
                        break;
                    case WaitEnd:
                        ready = phase == WaitEnd;
                        break;
                }
                if (ready)
                    Step(co);
            }
        }

        // filter: null stops all of mb's coroutines, a string those started by that method name, an IEnumerator that routine.
        internal static void StopCoroutines(MonoBehaviour mb, object filter)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
                if (co.m_Owner == (object)mb && (filter == null || (filter as string) == co.m_MethodName && co.m_MethodName != null || filter == co.m_Routine))
                    StopCoroutine(co);
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null || co.m_Done)
                return;
            co.m_Done = true;
            s_Coroutines.Remove(co);
        }
    }

    public partial class Time
    {
        internal static double s_Time, s_UnscaledTime, s_FixedTime, s_LevelLoadTime;
        internal static float s_DeltaTime = 0.02f, s_UnscaledDeltaTime = 0.02f;
        internal static int s_FrameCount;
        internal static bool s_InFixedStep;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float time
        {
            get { return (float)(s_InFixedStep ? s_FixedTime : s_Time); }
        }

        public static float deltaTime
        {
            get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_UnscaledDeltaTime; }
        }

        public static float unscaledTime
        {
            get { return (float)s_UnscaledTime; }
        }

        /// <summary>
        /// This is simulated here: it advances only as Frame adds FrameTime. Unity reads the real
        /// clock, which keeps advancing even when no frame runs.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return (float)s_UnscaledTime; }
        }

        public static float fixedTime
        {
            get { return (float)s_FixedTime; }
        }

        public static float timeSinceLevelLoad
        {
            get { return (float)(s_Time - s_LevelLoadTime); }
        }

        public static int frameCount
        {
            get { return s_FrameCount; }
        }

        internal static void Reset()
        {
            s_Time = s_UnscaledTime = s_FixedTime = s_LevelLoadTime = 0;
            s_DeltaTime = s_UnscaledDeltaTime = 0.02f;
            s_FrameCount = 0;
            s_InFixedStep = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
