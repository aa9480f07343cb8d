// Stand-in for the Unity engine's player loop: not a Unity API but the host's own class. The example and the tests
// register scene builders, load scenes, run frames of simulated time, press keys and send focus, pause and quit through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        static readonly HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
        static readonly List<Action> s_NextFrame = new List<Action>();
        internal static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        static string s_PendingScene;
        static AsyncOperation s_PendingOperation;
        static int s_Order;

        internal static bool m_Loading;
        internal static bool m_MakingPrefab;

        public static readonly List<string> Errors = new List<string>();
        public static string SceneName { get; private set; } = "";
        public static bool QuitRequested { get; private set; }
        public static event Action Resetting;

        class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public float Rate;
        }

        public static void RegisterScene(string name, Action builder) { s_Scenes[name] = builder; }

        public static GameObject Prefab(string name)
        {
            m_MakingPrefab = true;
            try { return new GameObject(name); }
            finally { m_MakingPrefab = false; }
        }

        public static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Scenes.Clear();
            s_Invokes.Clear();
            s_Coroutines.Clear();
            s_Destroys.Clear();
            s_PendingKeys.Clear();
            s_Keys.Clear();
            s_NextFrame.Clear();
            s_PendingScene = null;
            s_PendingOperation = null;
            m_Loading = false;
            m_MakingPrefab = false;
            Errors.Clear();
            SceneName = "";
            QuitRequested = false;
            Time.Reset();
            Random.Reset();
            PlayerPrefs.Reset();
            Resetting?.Invoke();
        }

        public static void LoadScene(string name)
        {
            if (!s_Scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            foreach (GameObject go in LiveObjects().Where(g => g.transform.parent == null && !g.m_DontDestroyOnLoad).ToList()) DestroyNow(go);
            SceneName = name;
            Time.timeSinceLevelLoad = 0f;
            int first = s_Order;
            m_Loading = true;
            try
            {
                s_Scenes[name]();
                List<GameObject> built = s_Objects.Where(g => g.m_Order >= first && !g.m_Destroyed).ToList();
                foreach (GameObject go in built) SceneData.Fill(go);
            }
            finally { m_Loading = false; }
            foreach (GameObject go in s_Objects.Where(g => g.m_Order >= first && g.transform.parent == null).ToList()) Sync(go);
        }

        internal static AsyncOperation RequestScene(string name)
        {
            if (!s_Scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            s_PendingScene = name;
            s_PendingOperation = new AsyncOperation();
            return s_PendingOperation;
        }

        public static void PressKey(KeyCode key) { s_PendingKeys.Add(key); }

        internal static void NextFrame(Action action) { s_NextFrame.Add(action); }

        /// <summary>
        /// Frames pass only when Run or Frame is called, not on a clock of their own as in Unity's
        /// player loop.
        /// </summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        /// <summary>
        /// Of Unity's per-frame messages only Start, Update, LateUpdate and OnGUI are sent here,
        /// with no FixedUpdate, and OnGUI runs once a frame where Unity calls it once per GUI
        /// event, several times a frame.
        /// </summary>
        public static void Frame()
        {
            Time.Advance(FrameTime);
            s_Keys.Clear();
            s_Keys.UnionWith(s_PendingKeys);
            s_PendingKeys.Clear();
            List<Action> deferred = new List<Action>(s_NextFrame);
            s_NextFrame.Clear();
            foreach (Action action in deferred)
            {
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            }

            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.m_Destroyed || mb.m_Started || !mb.m_Awoken || !mb.isActiveAndEnabled) continue;
                mb.m_Started = true;
                object r = Call(mb, "Start");
                if (r is IEnumerator routine) StartCoroutine(mb, routine);
            }
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled) Call(mb, "Update");
            }
            RunInvokes();
            RunCoroutines();
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
            }
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled) Call(mb, "OnGUI");
            }
            foreach (var d in s_Destroys.Where(d => d.Value <= Time.time).ToList())
            {
                s_Destroys.Remove(d);
                if (!d.Key.m_Destroyed) DestroyNow(d.Key);
            }
            if (s_PendingScene != null)
            {
                string scene = s_PendingScene;
                AsyncOperation op = s_PendingOperation;
                s_PendingScene = null;
                s_PendingOperation = null;
                LoadScene(scene);
                op.Complete();
            }
        }

        public static void Focus(bool focus) { Broadcast("OnApplicationFocus", focus); }

        public static void Pause(bool pause) { Broadcast("OnApplicationPause", pause); }

        public static void Quit()
        {
            if (QuitRequested) return;
            Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        static void Broadcast(string method, params object[] args)
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Call(mb, method, args);
            }
        }

        public static string Describe()
        {
            var sb = new StringBuilder();
            foreach (GameObject go in LiveObjects().Where(g => g.transform.parent == null && g.activeInHierarchy).ToList()) Describe(go.transform, 0, sb);
            return sb.ToString();
        }

        static void Describe(Transform t, int depth, StringBuilder sb)
        {
            if (!t.gameObject.activeSelf) return;
            sb.Append(new string(' ', depth * 2)).Append(t.name);
            foreach (Component c in t.gameObject.m_Components)
            {
                string shown = c is UI.IShown s ? s.Shown() : null;
                if (shown != null) sb.Append("  [").Append(c.GetType().Name).Append(": ").Append(shown).Append(']');
            }
            sb.Append('\n');
            foreach (Transform child in t.m_Children.OrderByDescending(c => c.localPosition.y).ToList()) Describe(child, depth + 1, sb);
        }

        internal static void Register(GameObject go)
        {
            go.m_Order = s_Order++;
            s_Objects.Add(go);
        }

        public static IEnumerable<Component> Components(bool keptOnLoad)
        {
            return LiveObjects().Where(g => keptOnLoad || !g.transform.root.gameObject.m_DontDestroyOnLoad).SelectMany(g => g.m_Components).ToList();
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            for (int i = 0; i < s_Objects.Count; i++)
            {
                GameObject go = s_Objects[i];
                if (!go.m_Destroyed && !go.IsPrefab) yield return go;
            }
        }

        /// <summary>
        /// Behaviours come in object creation order and then component order, so every message goes
        /// out in that order; Unity keeps no such order unless a script execution order is set.
        /// </summary>
        static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in s_Objects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components) if (c is MonoBehaviour mb) list.Add(mb);
            }
            return list;
        }

        internal static void ComponentAdded(Component c)
        {
            if (!m_Loading && c.m_GameObject.activeInHierarchy) Sync(c.m_GameObject, false);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (wasActive != go.activeInHierarchy) Sync(go);
        }

        internal static void Sync(GameObject root) { Sync(root, true); }

        static void Sync(GameObject root, bool deep)
        {
            if (m_Loading) return;
            IEnumerable<Transform> objects = deep ? root.transform.SelfAndDescendants() : new[] { root.transform };
            foreach (Transform t in objects.ToList())
            {
                GameObject go = t.gameObject;
                foreach (Component c in go.m_Components.ToList())
                {
                    if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                    if (go.activeInHierarchy)
                    {
                        if (!mb.m_Awoken)
                        {
                            mb.m_Awoken = true;
                            Call(mb, "Awake");
                        }
                        if (mb.m_Enabled && !mb.m_OnEnableCalled && go.activeInHierarchy && !mb.m_Destroyed) CallEnable(mb);
                    }
                    else
                    {
                        if (mb.m_OnEnableCalled) CallDisable(mb);
                        StopCoroutines(mb);
                    }
                }
            }
        }

        internal static void CallEnable(MonoBehaviour mb)
        {
            mb.m_OnEnableCalled = true;
            Call(mb, "OnEnable");
        }

        internal static void CallDisable(MonoBehaviour mb)
        {
            mb.m_OnEnableCalled = false;
            Call(mb, "OnDisable");
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                List<Transform> tree = go.transform.SelfAndDescendants().ToList();
                foreach (Transform t in tree)
                {
                    foreach (Component c in t.gameObject.m_Components.ToList()) DestroyComponent(c);
                }
                go.transform.SetParentSilently(null);
                foreach (Transform t in tree)
                {
                    t.gameObject.m_Destroyed = true;
                    s_Objects.Remove(t.gameObject);
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.m_GameObject.m_Components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.m_OnEnableCalled) CallDisable(mb);
                if (mb.m_Awoken) Call(mb, "OnDestroy");
                StopCoroutines(mb);
                CancelInvoke(mb, null);
            }
            c.m_Destroyed = true;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (s_Methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (found != null) break;
            }
            s_Methods[key] = found;
            return found;
        }

        static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo method = FindMethod(mb.GetType(), name);
            if (method == null) return null;
            if (method.GetParameters().Length != args.Length) return null;
            return Invoke(mb, method, args);
        }

        static object Invoke(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
        {
            s_Invokes.Add(new InvokeEntry { Owner = mb, Method = method, Time = Time.time + time, Rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            s_Invokes.RemoveAll(e => e.Owner == (object)mb && (method == null || e.Method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.OrderBy(i => i.Time).ToList())
            {
                if (!s_Invokes.Contains(e) || e.Time > Time.time) continue;
                if (e.Owner.m_Destroyed)
                {
                    s_Invokes.Remove(e);
                    continue;
                }
                if (e.Rate > 0f) e.Time += e.Rate;
                else s_Invokes.Remove(e);
                MethodInfo method = FindMethod(e.Owner.GetType(), e.Method);
                if (method == null || method.GetParameters().Length != 0)
                {
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                    continue;
                }
                Invoke(e.Owner, method, new object[0]);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!mb.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(mb, routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in s_Coroutines.Where(c => c.m_Owner == (object)mb).ToList())
            {
                co.m_Done = true;
                s_Coroutines.Remove(co);
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in s_Coroutines.ToList())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy)
                {
                    co.m_Done = true;
                    continue;
                }
                if (Ready(co)) Step(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        static bool Ready(Coroutine co)
        {
            switch (co.m_Wait)
            {
                case WaitForSeconds _: return Time.time >= co.m_ResumeAt;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.m_Done;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                // A null or any other yielded value is waited on through Time.frameCount alone, so
                // WaitForEndOfFrame or WaitForFixedUpdate get no timing of their own, unlike
                // Unity.
                default: return Time.frameCount > co.m_WaitFrame;
            }
        }

        static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0)
                {
                    co.m_Done = true;
                    return;
                }
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_Done = true;
                    return;
                }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Wait = current;
                co.m_WaitFrame = Time.frameCount;
                if (current is WaitForSeconds w) co.m_ResumeAt = Time.time + w.m_Seconds;
                return;
            }
        }

        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool making = m_MakingPrefab, loading = m_Loading;
            m_MakingPrefab = false;
            m_Loading = true;
            GameObject copy;
            try
            {
                copy = CloneTree(source, map);
                foreach (var pair in map)
                {
                    if (pair.Key is Component from && !(from is Transform)) SceneData.CopyFields(from, (Component)pair.Value, map);
                }
            }
            finally
            {
                m_MakingPrefab = making;
                m_Loading = loading;
            }
            copy.name = source.name + "(Clone)";
            Sync(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            SceneData.CopyFields(source.transform, go.transform, map);
            foreach (Component c in source.m_Components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(childCopy.transform);
            }
            return go;
        }
    }
}
