// Stand-in for the Unity engine: the hooks that the Unity player provides. The host program calls
// these to run frames, feed input, register prefabs and fill a scene's references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each frame runs one fixed pass, in this order: input, Start, one physics step and
    /// FixedUpdate, Start again, Update, coroutines, tweens, Spine, end-of-frame coroutines, then
    /// the destroys queued during the frame. Unity instead varies how many fixed steps a frame
    /// gets.
    /// </summary>
    public static class Host
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static int frameCount;
        private static bool inEndOfFrame;

        // Exceptions thrown by the scripts: logged and kept, and the frame goes on, as in the engine.
        public static readonly List<Exception> Errors = new List<Exception>();

        // The scene that SceneManager.LoadScene last asked for.
        public static string LoadedScene;

        public static IEnumerable<GameObject> Objects
        {
            get { return objects.Where(o => !o.destroyed); }
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        // A fresh world: every object destroyed, clocks, input, prefs and tweens cleared.
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList())
            {
                DestroyNow(go);
            }
            objects.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            Resources.prefabs.Clear();
            PlayerPrefs.DeleteAll();
            Input.Clear();
            Physics2D.Reset();
            DG.Tweening.DOTween.KillAll();
            Errors.Clear();
            LoadedScene = null;
            Firebase.Analytics.FirebaseAnalytics.Sent.Clear();
            Fabric.Crashlytics.Crashlytics.Sent.Clear();
            GooglePlayGames.PlayGamesPlatform.Sent.Clear();
            AkSoundEngine.Sent.Clear();
            NativeShare.Sent.Clear();
            AppMetrica.Sent.Clear();
            ServiceFirebaseAnalytics.Instance.Sent.Clear();
            ServiceGameAnalytics.Instance.Sent.Clear();
            ServiceGooglePlay.Instance.Steps.Clear();
            ServiceGooglePlay.Instance.Unlocked.Clear();
            GoogleMobileAdsDemoScript.Instance.Clear();
            Lean.Localization.LeanLocalization.CurrentLanguage = "English";
            Spine.Unity.SkeletonAnimation.DefaultDuration = 1f;
            Time.timeScale = 1f;
            Time.scaledTime = 0;
            Time.realTime = 0;
            frameCount = 0;
        }

        public static void Frame(float dt = 1f / 60f)
        {
            frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.realTime += dt;
            Time.scaledTime += Time.deltaTime;
            Input.BeginFrame();
            RunStarts();
            // As in Unity, neither the physics step nor FixedUpdate runs while time is stopped.
            if (Time.timeScale > 0)
            {
                // Exactly one physics step and one FixedUpdate run per frame, physics first,
                // whatever dt is; Unity runs them on a fixed timestep, zero or more times a frame,
                // with FixedUpdate ahead of the physics step.
                Physics2D.Step();
                Broadcast("FixedUpdate");
            }
            RunStarts();
            Broadcast("Update");
            StepCoroutines(false);
            DG.Tweening.DOTween.Step(Time.deltaTime, dt);
            Spine.Unity.SkeletonAnimation.StepAll(Time.deltaTime);
            inEndOfFrame = true;
            StepCoroutines(true);
            inEndOfFrame = false;
            FlushDestroys();
        }

        public static void Run(float seconds, float dt = 1f / 60f)
        {
            int frames = (int)Math.Round(seconds / dt);
            for (int i = 0; i < frames; i++)
            {
                Frame(dt);
            }
        }

        public static void QueueTouch(Vector2 position, Vector2 deltaPosition, TouchPhase phase)
        {
            // The fingerId is the touch's place among those queued for its frame, so a finger
            // keeps its id only if it is queued in the same order each frame; Unity keeps one id
            // per finger for the whole touch.
            Input.queuedTouches.Add(new Touch { fingerId = Input.queuedTouches.Count, position = position, deltaPosition = deltaPosition, phase = phase });
        }

        public static void QueueKey(KeyCode key)
        {
            Input.queuedKeys.Add(key);
        }

        // Sends an application message (OnApplicationFocus, OnApplicationPause, OnApplicationQuit)
        // to every live MonoBehaviour.
        public static void SendToAll(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                Call(mb, message, args);
            }
        }

        // A prefab lives outside the scene: no lifecycle, no physics; Resources.Load returns it.
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            MarkPrefab(prefab);
            prefab.active = true;
            Resources.prefabs[path] = prefab;
        }

        private static void MarkPrefab(GameObject go)
        {
            go.isPrefab = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children)
            {
                MarkPrefab(child.gameObject);
            }
        }

        // Gives every still-null serialized GameObject or Component field a blank object named after
        // the field, standing in for a scene saved with every reference set.
        public static void Fill(Component owner)
        {
            for (Type type = owner.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(Members))
                {
                    bool serialized = f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
                    if (!serialized || (f.GetValue(owner) as Object) != null)
                    {
                        continue;
                    }
                    if (f.FieldType == typeof(GameObject))
                    {
                        var go = new GameObject(f.Name);
                        go.active = false;
                        f.SetValue(owner, go);
                    }
                    else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
                    {
                        var go = new GameObject(f.Name);
                        go.active = false;
                        Component c = f.FieldType == typeof(Transform) ? go.transform : go.AddComponent(f.FieldType);
                        if (c is UI.Button)
                        {
                            go.AddComponent<UI.Image>();
                            go.AddComponent<RectTransform>();
                        }
                        f.SetValue(owner, c);
                        go.SetActive(true);
                    }
                }
            }
        }

        internal static bool IsLive(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && !mb.gameObject.isPrefab && mb.gameObject.activeInHierarchy;
        }

        // Brings a changed object's behaviours in line with its state: Awake and OnEnable when they
        // become live, OnDisable when they stop; deactivating stops their coroutines.
        internal static void Refresh(GameObject go)
        {
            if (go.isPrefab || go.destroyed)
            {
                return;
            }
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                // Awake waits here until the behaviour is also enabled; Unity calls Awake on a
                // disabled behaviour as soon as its object becomes active, and holds back only
                // OnEnable.
                if (IsLive(mb) && !mb.isEnabled)
                {
                    if (!mb.awoken)
                    {
                        mb.awoken = true;
                        Call(mb, "Awake");
                    }
                    if (IsLive(mb) && !mb.isEnabled)
                    {
                        mb.isEnabled = true;
                        Call(mb, "OnEnable");
                    }
                }
                else if (!IsLive(mb) && mb.isEnabled)
                {
                    mb.isEnabled = false;
                    Call(mb, "OnDisable");
                }
                if (!go.activeInHierarchy)
                {
                    mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void Send(GameObject go, string message, params object[] args)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (IsLive(mb))
                {
                    Call(mb, message, args);
                }
            }
        }

        // The most derived declaration wins, private ones included, as in the engine.
        private static void Call(MonoBehaviour mb, string message, params object[] args)
        {
            Type type = mb.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(Members).FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                messages[(type, message)] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(mb, args);
                // Any message that returns an IEnumerator is started as a coroutine here; Unity
                // does this only for some messages, such as Start.
                if (result is IEnumerator routine)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        private static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            return objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(IsLive).ToList();
        }

        private static void RunStarts()
        {
            List<MonoBehaviour> pending;
            while ((pending = LiveBehaviours().Where(mb => mb.awoken && !mb.started).ToList()).Count > 0)
            {
                foreach (MonoBehaviour mb in pending)
                {
                    if (IsLive(mb) && !mb.started)
                    {
                        mb.started = true;
                        Call(mb, "Start");
                    }
                }
            }
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.started && IsLive(mb))
                {
                    Call(mb, message);
                }
            }
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (!co.done && Ready(co, endOfFrame))
                {
                    Advance(co);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.wait is WaitForEndOfFrame)
            {
                return endOfFrame && frameCount >= co.until;
            }
            if (endOfFrame || co.steppedFrame == frameCount)
            {
                return false;
            }
            if (co.wait is WaitForSeconds)
            {
                return Time.scaledTime >= co.until - 1e-6;
            }
            if (co.wait is WaitForSecondsRealtime)
            {
                return Time.realTime >= co.until - 1e-6;
            }
            if (co.wait is Coroutine other)
            {
                return other.done;
            }
            return true;
        }

        internal static void Advance(Coroutine co)
        {
            co.steppedFrame = frameCount;
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    co.done = true;
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = yielded;
                if (yielded is WaitForSeconds ws)
                {
                    co.until = Time.scaledTime + ws.seconds;
                }
                else if (yielded is WaitForSecondsRealtime wr)
                {
                    co.until = Time.realTime + wr.seconds;
                }
                else if (yielded is WaitForEndOfFrame)
                {
                    co.until = inEndOfFrame ? frameCount + 1 : frameCount;
                }
                return;
            }
        }

        internal static void Destroy(Object obj)
        {
            if ((object)obj != null && !obj.destroyed && !pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        // Runs the destroys asked for so far; the frame loop calls it at the end of each frame.
        public static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (obj is GameObject go)
                {
                    DestroyNow(go);
                }
                else if (obj is Component c && !c.destroyed)
                {
                    if (c is MonoBehaviour mb)
                    {
                        Retire(mb);
                    }
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
                else
                {
                    obj.destroyed = true;
                }
            }
        }

        private static void DestroyNow(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                go.transform.parent.children.Remove(go.transform);
                go.transform._parent = null;
            }
            DestroyTree(go);
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                Retire(mb);
            }
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            objects.Remove(go);
            foreach (Transform child in go.transform.children.ToList())
            {
                DestroyTree(child.gameObject);
            }
        }

        private static void Retire(MonoBehaviour mb)
        {
            if (mb.isEnabled)
            {
                mb.isEnabled = false;
                Call(mb, "OnDisable");
            }
            mb.StopAllCoroutines();
            if (mb.awoken)
            {
                Call(mb, "OnDestroy");
            }
        }
    }
}
