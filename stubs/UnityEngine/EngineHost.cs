// Stand-in for the Unity engine's player loop: frames, lifecycle messages, coroutines, Destroy, Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    public sealed class WaitForSeconds { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal string m_Name;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_Frame;
        internal float m_Until;
        internal bool m_Done;
    }

    public static class EngineHost
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Object> s_Destroys = new List<Object>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> s_Methods = new Dictionary<(Type, string, bool), MethodInfo>();

        public static void Step(float dt)
        {
            Time.frameCount++;
            Time.unscaledTime += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            var comps = s_Objects.ToArray().Where(g => !g.m_Destroyed && g.activeInHierarchy).SelectMany(g => g.m_Components.ToArray()).ToArray();
            foreach (var c in comps)
                if (c.m_On && !c.m_Started) { c.m_Started = true; Call(c, "Start", null); }
            // FixedUpdate runs exactly once per Step, whatever dt is, while Unity runs it once per
            // fixed timestep, so zero or several times in a frame; no LateUpdate pass follows
            // Update here.
            Pass(comps, "FixedUpdate");
            Pass(comps, "Update");
            RunCoroutines();
            // Destroy takes effect at the end of the frame, and so does one called from OnDestroy.
            while (s_Destroys.Count > 0)
            {
                var due = s_Destroys.ToArray();
                s_Destroys.Clear();
                foreach (var o in due) DestroyNow(o);
            }
            s_Objects.RemoveAll(g => g.m_Destroyed);
        }

        public static void Run(float seconds)
        {
            for (int i = Math.Max(1, (int)Math.Round(seconds * 60)); i > 0; i--) Step(1 / 60f);
        }

        public static void Broadcast(string method, object arg)
        {
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.activeInHierarchy) go.Send(method, arg);
        }

        static void Pass(Component[] comps, string method)
        {
            foreach (var c in comps)
                if (c.m_On && c.m_Started && !c.m_Destroyed) Call(c, method, null);
        }

        internal static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            if (s_Methods.TryGetValue((type, name, withArg), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
            {
                var all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).ToArray();
                m = all.FirstOrDefault(x => x.GetParameters().Length == (withArg ? 1 : 0)) ?? all.FirstOrDefault();
            }
            return s_Methods[(type, name, withArg)] = m;
        }

        // Calls a message method on a component the way the engine does; returns whether it had one.
        internal static bool Call(Component c, string name, object arg)
        {
            var m = FindMethod(c.GetType(), name, arg != null);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                // Any message method that returns an IEnumerator is run as a coroutine here, while
                // Unity allows this for Start but reports an error for Update.
                if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (Exception ex) { LogException(ex is TargetInvocationException t ? t.InnerException : ex); }
            return true;
        }

        internal static void LogException(Exception e)
        {
            Debug.LogError($"{e.GetType().Name}: {e.Message} {e.StackTrace?.Split('\n')[0].Trim()}");
            Console.Error.WriteLine(e);
        }

        internal static void MakeLive(GameObject go)
        {
            Mark(go);
            Refresh(go, true);
        }
        static void Mark(GameObject go)
        {
            if (go.m_Prefab || go.m_Live) return;
            go.m_Live = true;
            s_Objects.Add(go);
            foreach (var ch in go.transform.m_Children) Mark(ch.gameObject);
        }

        // Brings components in line with their object's state: Awake once, OnEnable/OnDisable on changes.
        internal static void Refresh(GameObject go, bool deep)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed) continue;
                if (go.m_Live && !go.m_Destroyed && go.activeInHierarchy)
                {
                    if (!c.m_Awoken) { c.m_Awoken = true; Call(c, "Awake", null); }
                    bool en = !(c is Behaviour b) || b.enabled;
                    if (en && !c.m_On && go.activeInHierarchy && !c.m_Destroyed) { c.m_On = true; Call(c, "OnEnable", null); }
                    else if (!en && c.m_On) { c.m_On = false; Call(c, "OnDisable", null); }
                }
                else
                {
                    if (c.m_On) { c.m_On = false; Call(c, "OnDisable", null); }
                    StopCoroutines(r => r.m_Owner == c);
                }
            }
            if (deep)
                foreach (var ch in go.transform.m_Children.ToArray()) Refresh(ch.gameObject, true);
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj) s_Destroys.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                Kill(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                KillComponent(c);
                c.m_GameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }
        static void Kill(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray()) KillComponent(c);
            foreach (var ch in go.transform.m_Children.ToArray()) Kill(ch.gameObject);
            go.m_Destroyed = true;
        }
        static void KillComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c.m_On) { c.m_On = false; Call(c, "OnDisable", null); }
            if (c.m_Awoken) Call(c, "OnDestroy", null);
            StopCoroutines(r => r.m_Owner == c);
            c.m_Destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.m_Live || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Name = name };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> match)
        {
            foreach (var co in s_Coroutines.Where(match).ToArray()) co.m_Done = true;
            s_Coroutines.RemoveAll(co => co.m_Done);
        }

        static void RunCoroutines()
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                var w = co.m_Wait;
                // A yielded value that is not a WaitForSeconds, a Coroutine or an IEnumerator
                // resumes on the next frame; Unity resumes WaitForEndOfFrame at the end of the
                // same frame and WaitForFixedUpdate after a fixed step.
                if (Time.frameCount > co.m_Frame && (w is WaitForSeconds ? Time.time >= co.m_Until : w is Coroutine c ? c.m_Done : true))
                    Advance(co);
            }
            s_Coroutines.RemoveAll(co => co.m_Done);
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                bool more;
                try { more = co.m_Stack.Peek().MoveNext(); }
                catch (Exception e) { LogException(e); co.m_Done = true; return; }
                if (co.m_Done) return;
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count > 0) continue;
                    co.m_Done = true;
                    foreach (var w in s_Coroutines.Where(w => w.m_Wait == co && !w.m_Done).ToArray()) Advance(w);
                    return;
                }
                var y = co.m_Stack.Peek().Current;
                if (y is IEnumerator e2) { co.m_Stack.Push(e2); continue; }
                co.m_Wait = y;
                co.m_Frame = Time.frameCount;
                co.m_Until = y is WaitForSeconds ws ? Time.time + ws.m_Seconds : 0;
                return;
            }
        }
    }
}
