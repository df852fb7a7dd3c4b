// Stand-in for the Unity engine (see README.md): the player loop, time, coroutines, Invoke,
// destruction, scenes and Resources. `Host` is the host program's side: it registers scenes and
// prefabs, runs frames and resets the engine.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool finished;
        internal object waitingFor;
        internal int resumeFrame;
        internal float resumeTime;
    }

    public static class Time
    {
        internal static float frameDelta;
        internal static bool inFixedStep;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta * timeScale; } }
        public static float unscaledDeltaTime { get { return frameDelta; } }
        /// <summary>
        /// Fixed at 0.02 with no setter in this stub; in Unity scripts can change it.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// This stub advances only by the simulated frame lengths, not by the real clock as in
        /// Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; internal set; }
    }

    public static class Host
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
        static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        static string pendingScene;
        static bool inFrame;
        static float fixedAccumulator;

        /// <summary>Exceptions thrown by scripts: logged and swallowed as Unity does, kept here for the host.</summary>
        public static readonly List<System.Exception> Exceptions = new List<System.Exception>();
        public static string ActiveScene { get; private set; }

        public static void RegisterScene(string name, System.Action build) { scenes[name] = build; }
        public static void RegisterPrefab(string path, Object prefab) { prefabs[path] = prefab; }

        /// <summary>Destroys everything, forgets scenes and prefabs and sets time back to zero: a fresh start.</summary>
        public static void Reset()
        {
            foreach (var go in gameObjects.ToArray()) Kill(go);
            gameObjects.Clear(); behaviours.Clear(); colliders.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear();
            scenes.Clear(); prefabs.Clear(); Exceptions.Clear();
            pendingScene = null; ActiveScene = null; inFrame = false; fixedAccumulator = 0f;
            Time.time = 0f; Time.unscaledTime = 0f; Time.frameCount = 0; Time.timeScale = 1f; Time.frameDelta = 0f;
            Application.quitRequested = false;
            Application.isPlaying = false;
            Physics.Reset();
            PlayerPrefs.Unload();
        }

        public static void Frames(int count, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < count && !Application.quitRequested; i++) Frame(deltaTime);
        }

        public static void Frame(float deltaTime = 1f / 60f)
        {
            Application.isPlaying = true;
            inFrame = true;
            Time.frameCount++;
            Time.frameDelta = deltaTime;
            Time.unscaledTime += deltaTime;
            RunStarts();
            fixedAccumulator += deltaTime * Time.timeScale;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                ResumeCoroutines(false, true);
                Time.inFixedStep = false;
                RunStarts();
            }
            Time.time += deltaTime * Time.timeScale;
            Broadcast("Update");
            ResumeCoroutines(false);
            RunInvokes();
            NavMeshAgent.StepAll(Time.deltaTime);
            Broadcast("LateUpdate");
            foreach (var cam in behaviours.OfType<Camera>().Where(c => c.isActiveAndEnabled && !c.destroyed).ToArray())
            {
                foreach (var b in cam.GetComponents<MonoBehaviour>()) if (b.isActiveAndEnabled) Messages.Send(b, "OnPreCull");
                // Each script gets two new screen-sized textures, so one effect's output is never
                // passed on as the next one's source, and this call comes before OnPostRender;
                // Unity chains the effects and calls OnRenderImage after OnPostRender.
                foreach (var b in cam.GetComponents<MonoBehaviour>())
                    if (b.isActiveAndEnabled) Messages.Send(b, "OnRenderImage", new RenderTexture(Screen.width, Screen.height, 24), new RenderTexture(Screen.width, Screen.height, 24));
                foreach (var b in cam.GetComponents<MonoBehaviour>()) if (b.isActiveAndEnabled) Messages.Send(b, "OnPostRender");
            }
            // This stub sends OnGUI once per frame; Unity calls it at least twice per frame, once
            // for layout and once for repaint, and again for input events.
            Broadcast("OnGUI");
            ResumeCoroutines(true);
            ProcessDestroys();
            inFrame = false;
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; Load(s); }
        }

        static void RunStarts()
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.started || b.destroyed || !(b is MonoBehaviour) || !b.isActiveAndEnabled || !b.awoken) continue;
                b.started = true;
                Messages.Send(b, "Start");
            }
        }

        static void Broadcast(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Messages.Send(b, message);
        }

        public static void ReportException(System.Exception ex)
        {
            Exceptions.Add(ex);
            System.Console.WriteLine("Exception: " + ex);
        }

        // Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines) if (co.owner == owner) co.finished = true;
        }

        static void Step(Coroutine co)
        {
            while (!co.finished)
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.finished = true; break; }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (System.Exception ex) { ReportException(ex); co.finished = true; break; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.finished = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingFor = y;
                co.resumeFrame = Time.frameCount + 1;
                if (y is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
                break;
            }
        }

        static void ResumeCoroutines(bool endOfFrame, bool afterPhysics = false)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.finished) continue;
                object w = co.waitingFor;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame;
                else if (w is WaitForFixedUpdate) ready = afterPhysics;
                else if (endOfFrame || afterPhysics) ready = false;
                else if (w is WaitForSeconds) ready = Time.time >= co.resumeTime - 1e-5f;
                else if (w is Coroutine other) ready = other.finished;
                else if (w is WWW www) ready = www.isDone;
                else ready = Time.frameCount >= co.resumeFrame;
                if (ready) Step(co);
            }
            coroutines.RemoveAll(c => c.finished);
        }

        // Invoke and InvokeRepeating, in scaled time
        internal class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + delay, repeat = repeat });
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (Time.time < inv.at - 1e-5f) continue;
                if (inv.repeat > 0f) inv.at += inv.repeat; else invokes.Remove(inv);
                Messages.Send(inv.owner, inv.method);
            }
        }

        // Destruction at the end of the frame
        internal static void QueueDestroy(Object obj, float delay)
        {
            toDestroy.Add((obj, Time.time + delay));
            if (!inFrame && delay <= 0f) ProcessDestroys();
        }

        static void ProcessDestroys()
        {
            foreach (var entry in toDestroy.ToArray())
            {
                if (entry.at > Time.time + 1e-5f) continue;
                toDestroy.Remove(entry);
                Kill(entry.obj);
            }
        }

        static void Kill(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var tree = Lifecycle.Subtree(go.transform);
                bool wasActive = go.activeInHierarchy;
                foreach (var t in tree)
                    foreach (var c in t.gameObject.components.ToArray())
                    {
                        if (wasActive && c is Behaviour b && b.enabledNow) Lifecycle.SetEnabled(b, false);
                        if (c is Behaviour bb && bb.awoken) Messages.Send(bb, "OnDestroy");
                    }
                go.transform.parentT?.children.Remove(go.transform);
                foreach (var t in tree)
                {
                    foreach (var c in t.gameObject.components) Forget(c);
                    t.gameObject.destroyed = true;
                    gameObjects.Remove(t.gameObject);
                }
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b)
                {
                    if (b.enabledNow) Lifecycle.SetEnabled(b, false);
                    if (b.awoken) Messages.Send(b, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                Forget(c);
            }
            else obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is Behaviour b) behaviours.Remove(b);
            if (c is Collider col) colliders.Remove(col);
            if (c is MonoBehaviour mb) { StopCoroutines(mb); invokes.RemoveAll(i => i.owner == mb); }
        }

        // Scenes
        internal static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
            // Outside a frame, this stub loads the scene at once, and inside one at the end of
            // that same frame; Unity's SceneManager.LoadScene loads the scene in the next frame.
            if (inFrame) pendingScene = name; else Load(name);
        }

        static void Load(string name)
        {
            foreach (var go in gameObjects.ToArray())
                if (go.transform.parentT == null && !go.keepOnLoad) Kill(go);
            toDestroy.RemoveAll(e => e.obj.destroyed);
            ActiveScene = name;
            Application.isPlaying = true;
            System.Console.WriteLine("Scene loaded: " + name);
            scenes[name]();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Host.LoadScene(sceneName); }
    }
}

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path, System.Type systemTypeInstance)
        {
            return Host.prefabs.TryGetValue(path, out var o) && systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
    }
}
