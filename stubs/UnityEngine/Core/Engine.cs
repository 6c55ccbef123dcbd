// Stand-in for the Unity engine's runtime (the scene loader and player loop), written from the callers and the
// host's needs: the host registers scenes and prefabs, loads scenes and runs frames through this class; it
// also sends the messages (Awake, OnEnable, Start, Update, ...) by name, most-derived declaration first.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float frameTime = 1f / 60;
        public static Action<string> Log = Console.WriteLine;

        internal class Building { public bool prefab; public List<GameObject> made = new(); }
        internal static readonly Stack<Building> builds = new();
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<Coroutine> coroutines = new();
        internal static readonly List<(MonoBehaviour c, string method, double time)> invokes = new();
        internal static readonly List<(Object o, double time)> doomed = new();
        internal static readonly List<(string name, Action build)> scenes = new();
        internal static bool endOfFrame;
        static readonly List<Component> _toStart = new();
        static readonly Dictionary<string, Func<GameObject>> _prefabBuilders = new();
        static readonly Dictionary<string, GameObject> _prefabs = new();
        static readonly Dictionary<(Type, string), (MethodInfo m, Type p)[]> _methods = new();
        static object _pendingLoad;
        static double _fixedTime;

        public static void Reset()
        {
            // The old world ends as a quitting player's does: its objects get OnDisable and OnDestroy.
            KillRoots(false);
            foreach (var go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear(); coroutines.Clear(); invokes.Clear(); doomed.Clear(); scenes.Clear(); builds.Clear();
            _toStart.Clear(); _prefabBuilders.Clear(); _prefabs.Clear();
            _pendingLoad = null;
            _fixedTime = 0;
            endOfFrame = false;
            frameTime = 1f / 60;
            Time.Reset(); Input.Reset(); Screen.Reset(); Application.Reset(); Gizmos.color = Color.white;
            Physics.ResetStatics(); Animation.ResetStatics(); Camera.ResetStatics();
            Random.seed = 0;
        }

        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));
        public static void RegisterPrefab(string name, Func<GameObject> build) => _prefabBuilders[name] = build;

        // Builds prefabs inline (e.g. inside a scene build, for a scene's own prefab fields).
        public static void BuildPrefab(Action build) => Build(true, build);

        // The prefab's hierarchy, built on first use; it never wakes and is never found.
        public static GameObject Prefab(string name)
        {
            if (_prefabs.TryGetValue(name, out var go)) return go;
            if (!_prefabBuilders.TryGetValue(name, out var build)) return null;
            Build(true, () => go = build());
            return _prefabs[name] = go;
        }

        public static void LoadScene(int index)
        {
            if (Known(index, index)) Load(index);
        }
        public static void LoadScene(string name)
        {
            if (Known(SceneIndex(name), name)) Load(SceneIndex(name));
        }

        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);
        internal static void RequestLoad(int index, object asked)
        {
            if (Known(index, asked)) _pendingLoad = index;
        }
        static bool Known(int index, object asked)
        {
            if (index >= 0 && index < scenes.Count) return true;
            Debug.LogError($"Scene '{asked}' couldn't be loaded: no such scene is registered.");
            return false;
        }

        // Destroys every live root object (with its hierarchy), except those kept by DontDestroyOnLoad if asked.
        static void KillRoots(bool spareKept)
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && !go.isPrefab && go.transform.p is null && !(spareKept && go.keep)) Kill(go);
        }

        static void Load(int index)
        {
            KillRoots(true);
            Application.loadedLevel = index;
            Application.loadedLevelName = scenes[index].name;
            Build(false, scenes[index].build);
        }

        // Objects made inside a build don't wake; a prefab build's objects never do, the others wake when the
        // outermost build ends.
        internal static void Build(bool prefab, Action build)
        {
            var b = new Building { prefab = prefab };
            builds.Push(b);
            try { build(); }
            finally { builds.Pop(); }
            if (prefab) return;
            if (builds.Count > 0) builds.Peek().made.AddRange(b.made);
            else Wake(b.made);
        }

        // The project's script execution order (a project setting the host gives): lower numbers wake first.
        public static readonly Dictionary<Type, int> executionOrder = new();

        static void Wake(List<GameObject> made)
        {
            made.ForEach(g => g.pending = false);
            foreach (var c in made.SelectMany(g => g.components.ToArray()).OrderBy(c => executionOrder.GetValueOrDefault(c.GetType())).ToList())
                if (!c.go.destroyed && c.go.activeInHierarchy && c is not Transform) Awaken(c);
        }

        public static void Frame()
        {
            Time.frameCount++;
            endOfFrame = false;
            // Each frame lasts exactly frameTime, and game time is that scaled by timeScale,
            // unlike Unity, where the frame's length is measured. So a run with the same input
            // always repeats the same way.
            Time.real += frameTime;
            Time.dt = frameTime * Time.timeScale;
            Time.t += Time.dt;
            Input.NextFrame();
            RunStarts();
            // Fixed steps catch game time up to the current frame, as in Unity. Unlike Unity, no
            // maximum delta time limits how many steps one frame can run.
            while (Time.fixedDeltaTime > 0 && _fixedTime + Time.fixedDeltaTime <= Time.t + 1e-6)
            {
                _fixedTime += Time.fixedDeltaTime;
                Time.inFixed = true;
                Run("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Time.inFixed = false;
            }
            RunStarts();
            Run("Update");
            foreach (var c in coroutines.ToArray()) if (c.Due(false)) c.Step();
            foreach (var i in invokes.ToArray())
                if (Time.t >= i.time - 1e-6 && invokes.Remove(i) && i.c) Send(i.c, i.method);
            Animation.AdvanceAll(Time.deltaTime);
            AudioSource.AdvanceAll(Time.deltaTime);
            Run("LateUpdate");
            Camera.RenderAll();
            endOfFrame = true;
            foreach (var c in coroutines.ToArray()) if (c.Due(true)) c.Step();
            for (int n = 0; n < 10 && doomed.Any(d => Time.t >= d.time - 1e-6); n++)
                foreach (var d in doomed.ToArray())
                    if (Time.t >= d.time - 1e-6 && doomed.Remove(d)) Kill(d.o);
            if (_pendingLoad is int level)
            {
                _pendingLoad = null;
                Load(level);
            }
        }

        static void RunStarts()
        {
            while (_toStart.Count > 0)
            {
                var list = _toStart.ToArray();
                _toStart.Clear();
                foreach (var c in list)
                    if (!c.started && !c.destroyed && Enabled(c) && c.go.activeInHierarchy)
                    {
                        c.started = true;
                        Send(c, "Start");
                    }
            }
        }

        static void Run(string message)
        {
            foreach (var go in objects.ToArray())
                if (!go.isPrefab && !go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c.started && !c.destroyed && Enabled(c) && go.activeInHierarchy) Send(c, message);
        }

        static bool Enabled(Component c) => c is not Behaviour b || b.enabled;

        internal static void Awaken(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            Send(c, "Awake");
            if (!c.destroyed && c.go.activeInHierarchy && Enabled(c)) Enable(c);
        }

        internal static void Enable(Component c)
        {
            Send(c, "OnEnable");
            if (!c.started) _toStart.Add(c);
        }

        // Sends OnEnable (waking first) or OnDisable through a hierarchy whose activeInHierarchy changed.
        internal static void Activated(GameObject go, bool was)
        {
            if (!go.pending && !go.isPrefab && !go.destroyed && go.activeInHierarchy != was) Walk(go, !was, true);
        }

        static void Walk(GameObject go, bool on, bool top)
        {
            if (!top && !go.activeSelf) return;
            foreach (var c in go.components.ToArray())
            {
                if (go.activeInHierarchy != on) return;
                if (c is Transform || c.destroyed) continue;
                if (on && !c.awoken) Awaken(c);
                else if (on && Enabled(c)) Enable(c);
                else if (!on && c.awoken && Enabled(c)) Send(c, "OnDisable");
                if (!on && c is MonoBehaviour m) m.StopAllCoroutines();
            }
            foreach (var ch in go.transform.children.ToArray()) Walk(ch.gameObject, on, false);
        }

        static void Kill(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                var tree = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
                var comps = tree.SelectMany(g => g.components).Where(c => c is not Transform).ToList();
                foreach (var c in comps) if (c.awoken && Enabled(c) && c.go.activeInHierarchy) Send(c, "OnDisable");
                foreach (var c in comps) if (c.awoken) Send(c, "OnDestroy");
                go.transform.p?.children.Remove(go.transform);
                go.transform.p = null;
                foreach (var g in tree)
                {
                    g.destroyed = true;
                    objects.Remove(g);
                    g.components.ForEach(Forget);
                }
            }
            else if (o is Transform) Debug.LogError("Can't destroy a Transform; destroy its GameObject instead.");
            else if (o is Component c)
            {
                if (c.awoken && c.go.activeInHierarchy && Enabled(c)) Send(c, "OnDisable");
                if (c.awoken) Send(c, "OnDestroy");
                c.go.components.Remove(c);
                Forget(c);
            }
            else o.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour m)
            {
                m.StopAllCoroutines();
                m.CancelInvoke();
            }
        }

        // Calls the message on one component: the most-derived declaration of that name, with the argument when
        // it takes one, else without; an IEnumerator result runs as a coroutine. Exceptions are logged.
        internal static bool Send(Component c, string name, object arg = null)
        {
            var key = (c.GetType(), name);
            if (!_methods.TryGetValue(key, out var ms))
            {
                for (var t = key.Item1; ms == null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    var found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                        .Select(m => (m, m.GetParameters().FirstOrDefault()?.ParameterType)).ToArray();
                    if (found.Length > 0) ms = found;
                }
                _methods[key] = ms;
            }
            if (ms == null) return false;
            MethodInfo none = null, one = null;
            foreach (var (m, p) in ms)
            {
                if (p == null) none ??= m;
                else if (arg == null ? !p.IsValueType : p.IsInstanceOfType(arg)) one ??= m;
            }
            var pick = arg == null ? none ?? one : one ?? none;
            if (pick == null) return false;
            try
            {
                var r = pick.Invoke(c, BindingFlags.DoNotWrapExceptions, null, pick == one ? new[] { arg } : null, null);
                if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }
    }
}
