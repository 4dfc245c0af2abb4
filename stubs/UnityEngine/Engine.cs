// Stand-in for the Unity engine (not Unity): the player loop, scenes, prefabs, input and the host
// calls a start program uses (register scenes and prefabs, run frames, tap, press keys and GUI buttons).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameStep = 1f / 30f;
        static readonly List<GameObject> live = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        static List<MonoBehaviour> pendingAwake;
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static int frame;
        internal static KeyCode? keyDown;
        static int pressGui = -1;

        /// <summary>The OnGUI buttons drawn in the last frame, in order.</summary>
        public static readonly List<string> GuiButtons = new List<string>();
        /// <summary>The text of the last GUILayout.TextArea drawn.</summary>
        public static string GuiText;
        public static bool QuitRequested { get; internal set; }
        /// <summary>Every live object that is not a prefab.</summary>
        public static IReadOnlyList<GameObject> Objects => live.Where(g => !g.destroyed).ToList();

        /// <summary>Empties the world, the scenes and the prefabs, and starts the clock at zero.</summary>
        public static void Reset(int seed = 0)
        {
            foreach (var g in live.ToList()) Kill(g);
            live.Clear(); scenes.Clear(); prefabs.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); loads.Clear();
            frame = 0; keyDown = null; pressGui = -1; GuiButtons.Clear(); GuiText = null; QuitRequested = false;
            Application.loadedLevelName = null;
            Random.rng = new System.Random(seed);
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Builds a prefab: its objects take no part in the world until instantiated.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            var before = new HashSet<GameObject>(live);
            var saved = pendingAwake;
            pendingAwake = new List<MonoBehaviour>();
            var root = build();
            pendingAwake = saved;
            foreach (var g in live.Where(g => !before.Contains(g)).ToList()) { g.prefab = true; live.Remove(g); }
            prefabs[path] = root;
        }

        internal static Object LoadPrefab(string path) => prefabs.TryGetValue(path, out var p) ? p : null;

        /// <summary>Loads a scene at once, as the player does for the first scene.</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' is not registered"); return; }
            foreach (var g in live.Where(g => g.transform.parent == null && !g.transform.root.gameObject.keep).ToList()) Kill(g);
            bool first = Application.loadedLevelName == null;
            Application.loadedLevelName = name;
            pendingAwake = new List<MonoBehaviour>();
            build();
            var created = pendingAwake;
            pendingAwake = null;
            foreach (var mb in created) Wake(mb);
            if (!first)
                foreach (var mb in Behaviours()) Call(mb, "OnLevelWasLoaded", scenes.Keys.ToList().IndexOf(name));
        }

        public static void Tap(float x, float y)
        {
            var cam = Camera.main;
            if (cam == null) return;
            Vector3 w = cam.ScreenToWorldPoint(new Vector3(x, y, 0));
            var hit = Objects.Where(g => g.activeInHierarchy)
                .Select(g => g.GetComponent<Collider>()).Where(c => c != null && c.enabled && Contains(c, w))
                .OrderBy(c => c.transform.position.z).FirstOrDefault();
            if (hit != null) foreach (var mb in hit.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(mb, "OnMouseDown");
        }

        static bool Contains(Collider c, Vector3 w)
        {
            Vector3 p = c.transform.position, s = c.transform.lossyScale;
            return Math.Abs(w.x - p.x) <= Math.Abs(c.size.x * s.x) / 2 && Math.Abs(w.y - p.y) <= Math.Abs(c.size.y * s.y) / 2;
        }

        /// <summary>The key is down during the next frame.</summary>
        public static void PressKey(KeyCode key) => keyDown = key;

        /// <summary>The OnGUI button of this index in the next frame reports a click.</summary>
        public static void PressGui(int index) => pressGui = index;

        /// <summary>Sends a message to every live behaviour, as the player does for pause, focus and quit.</summary>
        public static void Broadcast(string message, object value = null)
        {
            foreach (var mb in Behaviours()) Call(mb, message, value);
        }

        /// <summary>Runs one frame of the fixed step.</summary>
        public static void Step()
        {
            if (WWW.Pending) System.Threading.Thread.Sleep((int)(FrameStep * 1000));
            frame++;
            foreach (var mb in Behaviours().Where(b => !b.started)) if (Runs(mb)) { mb.started = true; Call(mb, "Start"); }
            foreach (var mb in Behaviours().Where(b => b.started)) if (Runs(mb)) Call(mb, "Update");
            foreach (var inv in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (inv.owner != null) Call(inv.owner, inv.method);
            }
            foreach (var co in coroutines.ToList()) if (!co.done && Ready(co)) Resume(co);
            coroutines.RemoveAll(c => c.done);
            GuiButtons.Clear();
            foreach (var mb in Behaviours()) if (Runs(mb)) Call(mb, "OnGUI");
            pressGui = -1;
            keyDown = null;
            foreach (var d in destroys.Where(d => d.time <= Time.time).ToList())
            {
                destroys.Remove(d);
                if (d.obj is GameObject g) Kill(g);
                else if (d.obj is Component c && !c.destroyed) { if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy && mb.enabled && mb.awoken) Call(mb, "OnDisable"); c.destroyed = true; c.gameObject.components.Remove(c); }
            }
            var load = loads.FirstOrDefault(l => l.allowSceneActivation);
            if (load != null) { loads.Clear(); LoadScene(load.sceneName); load.isDone = true; }
        }

        /// <summary>Runs frames for the given seconds of game time, or until the game quits.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameStep);
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        internal static bool GuiButton(string text)
        {
            GuiButtons.Add(text);
            return GuiButtons.Count - 1 == pressGui;
        }

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.awoken && mb.gameObject.activeInHierarchy;

        static List<MonoBehaviour> Behaviours() => Objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        internal static void Register(GameObject g) => live.Add(g);

        internal static Component AddComponent(GameObject g, Component c)
        {
            c.gameObject = g;
            g.components.Add(c);
            if (c is MonoBehaviour mb)
            {
                if (pendingAwake != null) pendingAwake.Add(mb);
                else if (g.activeInHierarchy) Wake(mb);
            }
            return c;
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed) Call(mb, "OnEnable");
        }

        static IEnumerable<GameObject> Tree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.ToList().SelectMany(t => Tree(t.gameObject)));

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            foreach (var o in Tree(g).ToList())
                foreach (var mb in o.components.OfType<MonoBehaviour>().ToList())
                {
                    if (nowActive) { if (!mb.awoken) Wake(mb); else if (mb.enabled && o.activeInHierarchy) Call(mb, "OnEnable"); }
                    else if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
                }
        }

        static void Kill(GameObject g)
        {
            if (g.destroyed) return;
            if (g.activeInHierarchy) ActiveChanged(g, false);
            foreach (var o in Tree(g).ToList())
            {
                o.destroyed = true;
                foreach (var c in o.components) c.destroyed = true;
                live.Remove(o);
            }
            g.transform.parent?.children.Remove(g.transform);
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj is null) return;
            if (obj is GameObject g && g.prefab) return;
            destroys.Add((obj, Time.time + delay));
        }

        internal static Object Instantiate(Object original)
        {
            var go = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            var copy = CopyTree(go, null, map);
            foreach (var c in map.Values.OfType<Component>()) Remap(c, map);
            foreach (var o in Tree(copy)) foreach (var mb in o.components.OfType<MonoBehaviour>().ToList())
                    if (pendingAwake != null) pendingAwake.Add(mb); else Wake(mb);
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, activeSelf = src.activeSelf };
            if (parent == null) g.name = src.name + "(Clone)";
            map[src] = g;
            var t = g.transform;
            t.localPosition = src.transform.localPosition; t.localScale = src.transform.localScale; t.localEulerAngles = src.transform.localEulerAngles;
            if (parent != null) t.SetParentRaw(parent);
            map[src.transform] = t;
            foreach (var c in src.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, null);
                copy.gameObject = g;
                if (copy is MonoBehaviour mb) { mb.awoken = false; mb.started = false; }
                g.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children) CopyTree(child.gameObject, t, map);
            return g;
        }

        static void Remap(Component c, Dictionary<object, object> map)
        {
            for (var type = c.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out var m)) f.SetValue(c, m);
                    else if (v is IList list && f.FieldType.IsGenericType && typeof(Object).IsAssignableFrom(f.FieldType.GetGenericArguments()[0]))
                    {
                        var copy = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (var e in list) copy.Add(e != null && map.TryGetValue(e, out var me) ? me : e);
                        f.SetValue(c, copy);
                    }
                }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine(owner, routine, name);
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner && (name == null || c.methodName == name))) co.done = true;
        }

        static bool Ready(Coroutine co)
        {
            if (co.owner == null || !co.owner.gameObject.activeInHierarchy) { co.done = true; return false; }
            if (co.waitFor != null) return co.waitFor.done;
            return frame >= co.wakeFrame && Time.time >= co.wakeTime - 1e-4f;
        }

        static void Resume(Coroutine co)
        {
            co.waitFor = null;
            while (co.stack.Count > 0)
            {
                var it = co.stack.Peek();
                if (!it.MoveNext()) { co.stack.Pop(); continue; }
                if (co.done) return;
                switch (it.Current)
                {
                    case WaitForSeconds w: co.wakeTime = Time.time + w.seconds; co.wakeFrame = frame + 1; return;
                    case Coroutine c: co.waitFor = c; co.wakeFrame = frame; return;
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    default: co.wakeTime = 0; co.wakeFrame = frame + 1; return;
                }
            }
            co.done = true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, Time.time + delay));

        /// <summary>Calls a method by name on a behaviour, public or not, with no argument or the one given.</summary>
        internal static object Call(MonoBehaviour mb, string name, object arg = null)
        {
            for (var type = mb.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
                if (m == null) continue;
                try
                {
                    return m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                    return null;
                }
            }
            return null;
        }
    }
}
