// Stand-in for the Unity engine: the host's entry (not a Unity API) that runs the frame loop of the player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static double fixedTime;
        internal static int deferAwake;
        const double Eps = 1e-5;

        /// <summary>Every live scene GameObject (active or not), in creation order.</summary>
        public static IEnumerable<GameObject> AllGameObjects => objects.ToArray();

        /// <summary>Running coroutines plus pending one-shot Invokes.</summary>
        public static int PendingWork => routines.Count + invokes.FindAll(i => i.rate < 0).Count;

        /// <summary>Takes a hierarchy out of the scene and makes it an asset (a prefab): no messages, not in AllGameObjects, kept by Reset; Instantiate copies it into the scene.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.isPrefab = true;
            objects.Remove(go);
            foreach (var c in go.components) if (c is MonoBehaviour mb) behaviours.Remove(mb);
            foreach (Transform child in go.transform.children) MakePrefab(child.m_gameObject);
            return go;
        }

        /// <summary>Builds a scene: Awake of the objects made by build runs after build returns (fields set by then), as a scene load does.</summary>
        internal static void BuildScene(Action build)
        {
            deferAwake++;
            try { build(); }
            finally { deferAwake--; }
            if (deferAwake == 0) foreach (var go in objects.ToArray()) Wake(go, false);
        }

        /// <summary>Runs a call as the engine does a message or a UI handler: an exception is logged and play goes on.</summary>
        public static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
        }

        /// <summary>One frame: Time and Input, pending Starts, FixedUpdates, Updates, coroutines, Invokes, then the queued Destroys.</summary>
        public static void Step(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.now += deltaTime;
            Input.NextFrame();
            var all = behaviours.ToArray();
            foreach (var mb in all)
                if (Runs(mb) && !mb.started) { mb.started = true; Send(mb, "Start"); }
            while (fixedTime + Time.fixedDeltaTime <= Time.now + Eps)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (var mb in all) if (Runs(mb) && mb.started) Send(mb, "FixedUpdate");
                Time.deltaTime = deltaTime;
            }
            foreach (var mb in all) if (Runs(mb) && mb.started) Send(mb, "Update");
            foreach (var r in routines.ToArray())
                if (routines.Contains(r) && Time.frameCount > r.frame && Time.now >= r.until - Eps)
                    Resume(r);
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || Time.now < i.due - Eps) continue;
                if (i.rate < 0) invokes.Remove(i); else i.due += i.rate;
                Guard(() => i.method.Invoke(i.owner, null));
            }
            EndOfFrame();
        }

        /// <summary>Destroys every scene object at once, drops coroutines and Invokes, and sets Time and Input back to the start.</summary>
        public static void Reset()
        {
            foreach (var go in objects) MarkDestroyed(go);
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            Time.now = fixedTime = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
            Input.Clear();
        }

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.m_enabled && mb.awoken && mb.m_gameObject.activeInHierarchy;

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type k = type; k != null && k != typeof(MonoBehaviour) && m == null; k = k.BaseType)
                m = k.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        static void Send(MonoBehaviour mb, string message)
        {
            var m = FindMethod(mb.GetType(), message);
            if (m != null) Guard(() => m.Invoke(mb, null));
        }

        internal static void Awake(MonoBehaviour mb)
        {
            mb.awoken = true;
            Send(mb, "Awake");
        }

        /// <summary>Awake for the not yet awoken behaviours of an active hierarchy (children too when recurse).</summary>
        internal static void Wake(GameObject go, bool recurse)
        {
            if (deferAwake > 0 || go.isPrefab || go.destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed) Awake(mb);
            if (recurse) foreach (Transform t in go.transform.children.ToArray()) Wake(t.m_gameObject, true);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (!wasActive && now) Wake(go, true);
            if (wasActive && !now) routines.RemoveAll(r => !r.owner.m_gameObject.activeInHierarchy);
        }

        sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public int frame;
            public double until;
            public bool done;
        }

        sealed class Invocation
        {
            public MonoBehaviour owner;
            public MethodInfo method;
            public double due;
            public float rate;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var r = new Routine { owner = owner, routine = routine };
            Resume(r);
            if (!r.done) routines.Add(r);
            return new Coroutine();
        }

        // Runs the routine to its next yield (src yields only WaitForSeconds and null): WaitForSeconds waits that long, null a frame.
        static void Resume(Routine r)
        {
            r.until = 0;
            r.frame = Time.frameCount;
            bool more = false;
            Guard(() => more = r.routine.MoveNext());
            if (more)
            {
                if (r.routine.Current is WaitForSeconds w) r.until = Time.now + w.seconds;
                return;
            }
            r.done = true;
            routines.Remove(r);
        }

        internal static void Schedule(MonoBehaviour owner, string name, float time, float rate)
        {
            var m = FindMethod(owner.GetType(), name);
            if (m == null) { Debug.Log("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called."); return; }
            invokes.Add(new Invocation { owner = owner, method = m, due = Time.now + time, rate = rate });
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                var queue = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in queue)
                {
                    if (o.destroyed) continue;
                    if (o is GameObject go)
                    {
                        go.transform.m_parent?.children.Remove(go.transform);
                        MarkDestroyed(go);
                    }
                    else if (o is Component c && !(c is Transform))
                    {
                        c.destroyed = true;
                        c.m_gameObject.components.Remove(c);
                    }
                    else if (!(o is Component)) o.destroyed = true;
                }
                objects.RemoveAll(g => g.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
                routines.RemoveAll(r => r.owner.destroyed);
                invokes.RemoveAll(i => i.owner.destroyed);
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            foreach (var t in go.transform.children) MarkDestroyed(t.m_gameObject);
        }
    }
}
