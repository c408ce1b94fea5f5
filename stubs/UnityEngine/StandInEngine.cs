// STAND-IN ONLY: the frame loop of this engine stand-in. Unity has no such class; the example host
// and the tests call StandInEngine.Tick to let frames pass. Each frame advances Time, calls Start
// before a script's first Update, Update, the trigger messages, resumes coroutines and runs due
// destroys. Awake and OnEnable are called when a component becomes live.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        public static bool isPlaying { get; internal set; }
    }

    public static class StandInEngine
    {
        /// <summary>Seconds a frame lasts.</summary>
        public const float FrameTime = 0.02f;
        static double 时钟;
        static readonly List<(Object 物体, float 时刻)> 待销毁 = new List<(Object, float)>();
        static HashSet<(Collider, Collider)> 上帧触发 = new HashSet<(Collider, Collider)>();

        /// <summary>Lets frames pass.</summary>
        public static void Tick(int frames = 1)
        {
            for (int i = 0; i < frames; i++) 一帧();
        }

        /// <summary>Lets frames pass until the condition holds; false if it did not within the limit.</summary>
        public static bool TickUntil(Func<bool> condition, int maxFrames = 1000)
        {
            for (int i = 0; i < maxFrames && !condition(); i++) 一帧();
            return condition();
        }

        /// <summary>Makes a GameObject a prefab asset: out of the scene, never live, kept across scene loads;
        /// Instantiate makes live copies of it.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.是资源 = true;
            GameObject.场景物体.Remove(go);
            return go;
        }

        static void 一帧()
        {
            Application.isPlaying = true;
            时钟 += FrameTime;
            Time.frameCount++;
            Time.deltaTime = FrameTime;
            Time.time = Time.unscaledTime = (float)时钟;

            var 脚本 = 活脚本().ToList();
            foreach (var b in 脚本.Where(b => !b.已开始)) { if (b.isActiveAndEnabled && !b.已销毁) { b.已开始 = true; 发送(b, "Start"); } }
            foreach (var b in 脚本)
            {
                if (!b.isActiveAndEnabled || b.已销毁 || !b.已开始) continue;
                if (b is Animator a) a.Update(Time.deltaTime);
                else 发送(b, "Update");
            }
            触发消息();
            foreach (var m in 活脚本().OfType<MonoBehaviour>().ToList())
                foreach (var c in m.协程.ToList())
                    if (!c.结束 && m.所属 != null && m.所属.活着 && c.可继续()) c.推进();
            foreach (var d in 待销毁.Where(d => d.时刻 <= Time.time).ToList())
            {
                待销毁.Remove(d);
                Object.Destroy(d.物体);
            }
        }

        static IEnumerable<Behaviour> 活脚本() =>
            GameObject.场景物体.ToList().Where(g => g.活着).SelectMany(g => g.组件.OfType<Behaviour>().ToList());

        static void 触发消息()
        {
            var 碰撞体 = Physics.活碰撞体().ToList();
            var 本帧 = new HashSet<(Collider, Collider)>();
            foreach (Collider t in 碰撞体.Where(c => c.isTrigger))
                foreach (Collider o in 碰撞体)
                    if (o != t && o.gameObject != t.gameObject && t.bounds.Intersects(o.bounds)) 本帧.Add((t, o));
            foreach (var (t, o) in 本帧)
                foreach (var m in t.GetComponents<MonoBehaviour>()) if (t && m) 发送(m, "OnTriggerStay", o);
            foreach (var (t, o) in 上帧触发.Where(p => !本帧.Contains(p)))
                if (t) foreach (var m in t.GetComponents<MonoBehaviour>()) 发送(m, "OnTriggerExit", o);
            上帧触发 = 本帧;
        }

        internal static void 延后销毁(Object obj, float 时刻) => 待销毁.Add((obj, 时刻));

        /// <summary>Calls Awake and OnEnable on what became live, OnDisable on what stopped being live.</summary>
        internal static void 刷新生命周期(GameObject go)
        {
            foreach (Transform t in go.transform.子树().ToList())
            {
                GameObject g = t.gameObject;
                foreach (Behaviour b in g.组件.OfType<Behaviour>().ToList())
                {
                    if (b.已销毁 || g.已销毁) continue;
                    if (g.活着)
                    {
                        if (!b.已唤醒) { b.已唤醒 = true; 发送(b, "Awake"); }
                        if (b.enabled && !b.已启用回调 && g.活着 && !b.已销毁) { b.已启用回调 = true; 发送(b, "OnEnable"); }
                    }
                    if ((!g.活着 || !b.enabled) && b.已启用回调)
                    {
                        b.已启用回调 = false;
                        发送(b, "OnDisable");
                    }
                    if (!g.活着 && b is MonoBehaviour m) m.StopAllCoroutines();
                }
            }
        }

        internal static void 销毁组件(Component c, bool 单独)
        {
            if (c.已销毁) return;
            if (c is Behaviour b)
            {
                if (b.已启用回调) { b.已启用回调 = false; 发送(b, "OnDisable"); }
                if (b.已唤醒) 发送(b, "OnDestroy");
                if (b is MonoBehaviour m2) m2.StopAllCoroutines();
            }
            c.已销毁 = true;
            if (单独) c.gameObject?.组件.Remove(c);
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> 消息表 = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Calls a message by name on the script, private or not; an exception is logged, as Unity does.</summary>
        internal static void 发送(Component c, string 消息, params object[] 参数)
        {
            var key = (c.GetType(), 消息, 参数.Length);
            if (!消息表.TryGetValue(key, out MethodInfo mi))
            {
                for (Type t = c.GetType(); t != null && mi == null; t = t.BaseType)
                    mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == 消息 && m.GetParameters().Length == 参数.Length);
                消息表[key] = mi;
            }
            if (mi == null) return;
            try { mi.Invoke(c, 参数); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }
}
