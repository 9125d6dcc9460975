// Stand-in for Unity's player loop (headless, nothing drawn): the host-facing Engine that runs frames
// (Start, Update, coroutines, physics, time, deferred destroys), feeds input and holds prefabs and sheets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime = 1f / 30f;
        public static Action SceneBuilder;
        public static bool QuitRequested;
        public static TextWriter Log = Console.Out;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly Dictionary<string, Sprite[]> sheets = new Dictionary<string, Sprite[]>();
        internal static bool pendingLoad;
        internal static double time;
        internal static int frameCount;

        public static void Frame()
        {
            Input.NextFrame();
            foreach (var mb in behaviours.ToArray())
                if (!mb.started && mb.awoken && Ready(mb)) { mb.started = true; Send(mb, "Start"); }
            // A behaviour enabled during this pass gets its first Update next frame, as in Unity.
            foreach (var mb in behaviours.Where(b => b.started && Ready(b)).ToArray())
                if (Ready(mb)) Send(mb, "Update");
            foreach (var c in coroutines.ToArray())
                if (!c.done && !c.stopped && Object.Alive(c.owner) && frameCount >= c.frame && time >= c.until) Step(c);
            // Physics is stepped here once per frame, after Update and coroutines, unlike Unity,
            // which runs its fixed-timestep physics before Update and may run it zero or several
            // times in one frame.
            Physics2D.Step(FrameTime);
            time += FrameTime;
            frameCount++;
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            Compact();
            if (pendingLoad) { pendingLoad = false; LoadScene(); }
        }

        public static void Run(float seconds)
        {
            int n = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4));
            for (int i = 0; i < n; i++) Frame();
        }

        public static void RegisterPrefab(string path, Func<GameObject> build) =>
            prefabs[path] = new GameObject(Path.GetFileName(path), false) { build = build };

        public static void RegisterSheet(string path, params string[] spriteNames) =>
            sheets[path] = spriteNames.Select(n => new Sprite { name = n }).ToArray();

        public static void LoadScene()
        {
            DestroyAll();
            SceneBuilder?.Invoke();
        }

        public static void Reset()
        {
            DestroyAll();
            pendingLoad = false;
            QuitRequested = false;
            Input.Clear();
            time = 0;
            frameCount = 0;
            PlayerPrefs.Reload();
            EventSystems.EventSystem.current = null;
        }

        public static void PointerDown(Vector2 screen) => Input.pointer.Enqueue((0, screen));
        public static void PointerMove(Vector2 screen) => Input.pointer.Enqueue((1, screen));
        public static void PointerUp(Vector2 screen) => Input.pointer.Enqueue((2, screen));
        public static void PressKey(KeyCode key) => Input.pendingKeys.Add(key);

        // Sent to the behaviours of active objects, as Unity.
        public static void Pause(bool paused)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnApplicationPause", paused, true);
        }

        public static IEnumerable<GameObject> Roots() => objects.Where(g => !g.destroyed && g.transform.parent is null).ToArray();
        public static GameObject Find(string path) => Resolve(Roots().Select(g => g.transform), path.Split('/'), 0)?.gameObject;
        public static string PathOf(Transform t) => t.parent is null ? t.name : PathOf(t.parent) + "/" + t.name;

        internal static Transform Resolve(IEnumerable<Transform> list, string[] parts, int i)
        {
            foreach (var t in list)
            {
                if (t.name != parts[i]) continue;
                var r = i == parts.Length - 1 ? t : Resolve(t.children, parts, i + 1);
                if (!(r is null)) return r;
            }
            return null;
        }

        static bool Ready(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        // A message by name (private or public, base classes included); exceptions are logged as Unity's console does.
        internal static bool Send(MonoBehaviour mb, string name, object arg = null, bool withArg = false)
        {
            var key = (mb.GetType(), name, withArg);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = key.Item1; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && !x.IsAbstract && !x.IsGenericMethodDefinition).ToArray();
                    m = (withArg ? ms.FirstOrDefault(x => x.GetParameters().Length == 1) : null) ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0);
                }
                methods[key] = m;
            }
            if (m == null) return false;
            try
            {
                var r = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (Exception e) { LogException(e is TargetInvocationException t ? t.InnerException : e); }
            return true;
        }

        internal static void LogException(Exception e) => Log.WriteLine($"{e.GetType().Name}: {e.Message}\n{e.StackTrace}");

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            Step(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e) { LogException(e); c.done = true; return; }
            c.frame = frameCount + 1;
            // Only WaitForSeconds delays past the next frame here; yielding a nested IEnumerator
            // or Coroutine just waits one frame, unlike Unity, which waits for that routine to
            // finish. For example, yield return new WaitForSeconds(0.5f) at time 1.0 sets until to
            // 1.5, so Frame resumes the routine in the first frame whose time is at least 1.5.
            c.until = c.routine.Current is WaitForSeconds w ? time + w.seconds : 0;
        }

        internal static void StopCoroutines(GameObject go, MonoBehaviour mb)
        {
            foreach (var c in coroutines)
                if (ReferenceEquals(c.owner, mb) || ReferenceEquals(c.owner.go, go)) c.stopped = true;
        }

        internal static void DestroyNow(Object o)
        {
            if (!Object.Alive(o)) return;
            if (o is GameObject go)
            {
                go.SetActive(false);
                Kill(go);
                go.transform.m_parent?.children.Remove(go.transform);
            }
            else if (o is Transform) return;
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.awoken && mb.enabled && c.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                    StopCoroutines(null, mb);
                    if (mb.awoken) Send(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        static void Kill(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) Kill(child.gameObject);
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
                c.destroyed = true;
            }
            StopCoroutines(go, null);
            go.destroyed = true;
        }

        static void DestroyAll()
        {
            pendingDestroy.Clear();
            foreach (var go in Roots()) DestroyNow(go);
            pendingDestroy.Clear();
            Compact();
            Physics2D.touching.Clear();
        }

        static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done || c.stopped || !Object.Alive(c.owner));
        }
    }
}
