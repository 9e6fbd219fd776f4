// A stand-in for Unity, written for this project (not Unity's code): the frame loop that the host steps,
// the messages called by name, coroutines, Invoke, Destroy and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Routine { public IEnumerator body; public float secondsLeft; }
        internal class Invocation
        {
            public readonly string method; public float due; public readonly float repeat;
            public Invocation(string method, float due, float repeat) { this.method = method; this.due = due; this.repeat = repeat; }
        }

        public static readonly List<GameObject> objects = new List<GameObject>();
        // The builders of the scenes that SceneManager.LoadScene can load, registered by the host
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static bool loading;
        internal static string activeScene = "", pendingScene;
        private static readonly List<(GameObject target, float delay)> doomed = new List<(GameObject, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static GameObject Find(string name) => objects.Find(o => o.name == name);

        // One frame: Start, FixedUpdate, the host's physics, Update, Invokes, coroutines, then Destroy and a pending scene load
        public static void Step(float frameTime, Action physics = null)
        {
            LoadPendingScene();
            Time.deltaTime = frameTime * Time.timeScale;
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject o in objects.ToArray())
                foreach (Component c in o.components.ToArray())
                    if (c is MonoBehaviour b) behaviours.Add(b);

            foreach (MonoBehaviour b in behaviours)
                if (!b.started && Runs(b)) { b.started = true; Call(b, "Start"); }
            // FixedUpdate runs exactly once per Step here, after Start and before the host's
            // physics; Unity calls it on a fixed timestep, which can be zero or several times in a
            // frame.
            foreach (MonoBehaviour b in behaviours)
                if (b.started && Runs(b)) Call(b, "FixedUpdate");
            physics?.Invoke();
            foreach (MonoBehaviour b in behaviours)
                if (b.started && Runs(b)) Call(b, "Update");

            foreach (MonoBehaviour b in behaviours)
            {
                foreach (Invocation invocation in b.invocations.ToArray())
                {
                    if (b.gameObject.destroyed || !b.invocations.Contains(invocation) || (invocation.due -= Time.deltaTime) > 0f) continue;
                    if (invocation.repeat < 0f) b.invocations.Remove(invocation);
                    else invocation.due += invocation.repeat;
                    Call(b, invocation.method);
                }
                foreach (Routine routine in b.routines.ToArray())
                {
                    if (!b.gameObject.activeInHierarchy || !b.routines.Contains(routine)) continue;
                    if (routine.body.Current is WaitForSeconds && (routine.secondsLeft -= Time.deltaTime) > 0f) continue;
                    if (routine.body.Current is WWW www && !www.isDone) continue;
                    if (!Advance(b, routine)) b.routines.Remove(routine);
                }
            }

            for (int i = doomed.Count - 1; i >= 0; i--)
            {
                (GameObject target, float delay) = doomed[i];
                doomed[i] = (target, delay -= Time.deltaTime);
                if (delay > 0f) continue;
                doomed.RemoveAt(i);
                Remove(target);
            }
            Input.EndFrame();
            LoadPendingScene();
        }

        private static bool Runs(MonoBehaviour b) => !b.gameObject.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        internal static void Call(MonoBehaviour target, string name, object argument = null)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
                methods[(type, name)] = method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, an exception in a script is logged and the frame goes on
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        // Awake (once) and OnEnable for an object that became active, and its children
        internal static void Activate(GameObject o)
        {
            if (loading) return;
            foreach (Component c in o.components.ToArray())
                if (c is MonoBehaviour b && o.activeInHierarchy) Wake(b);
            foreach (Transform child in o.transform)
                if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
        }

        // Coroutines stop with their object
        internal static void Deactivate(GameObject o)
        {
            foreach (Component c in o.components)
                if (c is MonoBehaviour b) b.routines.Clear();
            foreach (Transform child in o.transform) Deactivate(child.gameObject);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { body = body };
            if (owner.gameObject.activeInHierarchy && Advance(owner, routine)) owner.routines.Add(routine);
        }

        private static bool Advance(MonoBehaviour owner, Routine routine)
        {
            try
            {
                if (!routine.body.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return false;
            }
            if (routine.body.Current is WaitForSeconds wait) routine.secondsLeft = wait.seconds;
            return true;
        }

        internal static void Destroy(GameObject target, float delay)
        {
            if (target != null && !target.destroyed) doomed.Add((target, delay));
        }

        private static void Remove(GameObject target)
        {
            if (target.destroyed) return;
            foreach (Transform child in target.transform) Remove(child.gameObject);
            // Destroy here drops the object and its children without calling OnDisable or
            // OnDestroy, which Unity calls.
            target.destroyed = true;
            target.transform.SetParent(null);
            objects.Remove(target);
        }

        private static void LoadPendingScene()
        {
            if (pendingScene == null) return;
            activeScene = pendingScene;
            pendingScene = null;
            // The old scene's objects are only marked destroyed, with no OnDisable or OnDestroy,
            // which Unity calls when it unloads a scene.
            foreach (GameObject o in objects) o.destroyed = true;
            objects.Clear();
            doomed.Clear();
            loading = true;
            try { scenes[activeScene](); }
            finally { loading = false; }
            // Awake and OnEnable once the builder has set the serialized fields, as after loading a scene
            foreach (GameObject o in objects.ToArray())
                if (o.transform.parent == null && o.activeInHierarchy) Activate(o);
            SceneManager.OnLoaded();
        }
    }
}
