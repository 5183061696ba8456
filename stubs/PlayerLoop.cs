// Stand-in for the Unity engine (UnityEngine): the player loop that the host drives, in simulated time.
// Per frame: Start before a behaviour's first Update, Update, then coroutines, then deferred destroys and
// scene loading. An exception is printed as Unity's console would and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        /// <summary>
        /// Each frame advances time by this fixed 0.02 s and sets deltaTime to it, whereas Unity's
        /// deltaTime varies with real frame time.
        /// </summary>
        public const float Step = 0.02f;
        /// <summary>Builds each scene, by build index, and returns its root.</summary>
        public static Func<GameObject>[] Scenes = new Func<GameObject>[0];
        public static GameObject Root { get; private set; }
        public static int SceneIndex { get; private set; }
        static int frame;
        static bool building;
        static AsyncOperation loading;
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<GameObject> dying = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float until;
            public int frame;
        }

        /// <summary>A new start: no scene, time zero, PlayerPrefs read again from the data folder.</summary>
        public static void Reset()
        {
            if (Root) Kill(Root);
            Root = null;
            routines.Clear();
            dying.Clear();
            loading = null;
            frame = 0;
            Time.time = 0;
            PlayerPrefs.Reload();
        }

        /// <summary>The current scene goes, the one under that index is built, then woken.</summary>
        public static void LoadScene(int index)
        {
            if (Root) Kill(Root);
            building = true;
            try { Root = Scenes[index](); }
            finally { building = false; }
            SceneIndex = index;
            AwakeTree(Root);
        }

        internal static AsyncOperation LoadAsync(int index) => loading = new AsyncOperation { sceneIndex = index };

        public static void RunFrame()
        {
            frame++;
            Time.deltaTime = Step;
            Time.time = frame * Step;
            var live = Behaviours();
            foreach (var b in live.Where(b => !b.started).ToList())
                if (Active(b)) { b.started = true; Send(b, "Start"); }
            foreach (var b in live)
                if (b.started && Active(b)) Send(b, "Update");
            foreach (var r in routines.ToList())
                if (!Active(r.owner)) routines.Remove(r);
                else if (r.frame < frame && Time.time + 0.001f >= r.until && !Next(r)) routines.Remove(r);
            foreach (var g in dying.ToList()) Kill(g);
            dying.Clear();
            if (loading != null && (loading.progress += 0.3f) > 0.85f)
            {
                var op = loading;
                loading = null;
                LoadScene(op.sceneIndex);
                op.progress = 1;
                op.isDone = true;
            }
        }

        /// <summary>OnApplicationPause, OnApplicationQuit and the like, to every active behaviour.</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (var b in Behaviours()) Send(b, message, args);
        }

        static List<MonoBehaviour> Behaviours() => Objects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        /// <summary>The active objects of the scene (or under one object), depth first; all of them with inactive.</summary>
        public static List<GameObject> Objects(GameObject from = null, bool inactive = false)
        {
            var list = new List<GameObject>();
            void Walk(GameObject g)
            {
                if (!g.active && !inactive) return;
                list.Add(g);
                foreach (var t in g.transform.children.ToList()) Walk(t.gameObject);
            }
            if (from ?? Root) Walk(from ?? Root);
            return list;
        }

        /// <summary>Runs a call as the engine would run a script's: an exception is printed, not thrown.</summary>
        public static void Safe(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Console.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine +
                    string.Join(Environment.NewLine, (e.StackTrace ?? "").Split(Environment.NewLine).Where(l => !l.Contains("System.Reflection"))));
            }
        }

        static bool Active(MonoBehaviour b) => b && b.gameObject.activeInHierarchy;

        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out var m))
                messages[key] = m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null) Safe(() => m.Invoke(b, m.GetParameters().Length == args.Length ? args : null));
        }

        internal static void AwakeTree(GameObject g)
        {
            if (building || !g.activeInHierarchy) return;
            // AwakeTree sends only Awake, whereas Unity also sends OnEnable right after each
            // active behaviour's Awake.
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            foreach (var t in g.transform.children.ToList())
                if (t.gameObject.active) AwakeTree(t.gameObject);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            var r = new Routine { owner = owner, steps = steps };
            if (Next(r)) routines.Add(r);
        }

        /// <summary>Runs a coroutine to its next yield; false once it has ended or thrown.</summary>
        static bool Next(Routine r)
        {
            r.frame = frame;
            var more = false;
            Safe(() => more = r.steps.MoveNext());
            r.until = more && r.steps.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            return more;
        }

        internal static void Destroy(Object obj)
        {
            // Only a GameObject is destroyed here; a component passed in is ignored, unlike Unity,
            // which removes that component from its object.
            if (obj is GameObject g && g && !g.dying)
            {
                g.dying = true;
                dying.Add(g);
            }
        }

        static void Kill(GameObject g)
        {
            // Marks the tree destroyed without sending OnDisable or OnDestroy, both of which Unity
            // calls on the behaviours of a destroyed object.
            g.transform.SetParent(null);
            void Mark(GameObject o)
            {
                o.destroyed = true;
                foreach (var c in o.components) c.destroyed = true;
                foreach (var t in o.transform.children) Mark(t.gameObject);
            }
            Mark(g);
        }

        /// <summary>Copies the tree with its components; references into the tree point to the copy.</summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copies = new List<Component>();
            GameObject Copy(GameObject s)
            {
                var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, active = s.active };
                var from = (RectTransform)s.transform;
                var to = (RectTransform)g.transform;
                to.localPosition = from.localPosition;
                to.rotation = from.rotation;
                to.localScale = from.localScale;
                to.sizeDelta = from.sizeDelta;
                map[s] = g;
                map[from] = to;
                foreach (var c in s.components.Skip(1))
                {
                    var k = (Component)c.Copy();
                    if (k is MonoBehaviour b) b.awoken = b.started = false;
                    g.components.Add(k);
                    copies.Add(k);
                    map[c] = k;
                }
                foreach (var t in s.transform.children) Copy(t.gameObject).transform.SetParent(to);
                return g;
            }
            var copy = Copy(original);
            copy.name = original.name + "(Clone)";
            foreach (var c in copies)
                for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out var n)) f.SetValue(c, n);
            copy.transform.SetParent(parent);
            copy.transform.rotation = rotation;
            copy.transform.position = position;
            // Places the copy after its siblings at once, from their widths alone. Unity's
            // HorizontalLayoutGroup positions children at its next layout rebuild and also applies
            // padding, spacing and alignment.
            if (parent && parent.GetComponent<HorizontalLayoutGroup>())
            {
                var left = parent.children.Where(t => t != copy.transform && !t.gameObject.dying)
                    .Sum(t => ((RectTransform)t).sizeDelta.x);
                copy.transform.localPosition = new Vector3(left + ((RectTransform)copy.transform).sizeDelta.x / 2, 0, 0);
            }
            AwakeTree(copy);
            return copy;
        }
    }
}
