// Stand-in for the Unity engine's object model (not the engine): Object, GameObject, Component,
// Behaviour, MonoBehaviour, ScriptableObject, with the parent/child tree, active state, Instantiate
// and Destroy. Written from EvreTo's callers; the frame loop is in StandInEngine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool 已销毁;
        string 名字 = "";
        public virtual string name { get => 名字; set => 名字 = value ?? ""; }

        static bool 存活(Object o) => !ReferenceEquals(o, null) && !o.已销毁;
        public static implicit operator bool(Object o) => 存活(o);
        public static bool operator ==(Object a, Object b)
        {
            bool ea = !存活(a), eb = !存活(b);
            if (ea || eb) return ea && eb;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : (o == null && !存活(this));
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => $"{name} ({GetType().Name})";

        public static T Instantiate<T>(T original) where T : Object => (T)克隆.复制(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)克隆.复制(original, null, null, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)克隆.复制(original, position, rotation, null);

        /// <summary>Destroys now, or after t seconds of game time.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!存活(obj)) return;
            if (t > 0f) StandInEngine.延后销毁(obj, Time.time + t);
            else obj.销毁();
        }
        /// <summary>
        /// The flag is set at once, so the object already equals null right after Destroy, whereas
        /// Unity destroys it only after the current Update loop.
        /// </summary>
        internal virtual void 销毁() => 已销毁 = true;

        public static void DontDestroyOnLoad(Object target)
        {
            // Any object is kept here by marking the root of its tree, whereas Unity applies
            // DontDestroyOnLoad only to root GameObjects or components on them.
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.保留 = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.场景物体.Where(g => g.活着 && g.activeInHierarchy)
                .SelectMany(g => g.组件).OfType<T>()
                .Where(c => !(c is Behaviour b) || b.enabled).ToArray();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        /// <summary>
        /// Only the constructor runs here, unlike Unity, whose CreateInstance also calls Awake and
        /// OnEnable on the new object.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> 场景物体 = new List<GameObject>();
        internal readonly List<Component> 组件 = new List<Component>();
        internal bool 保留;
        internal bool 是资源;
        bool 自身激活 = true;

        public GameObject(string name)
        {
            this.name = name;
            组件.Add(new Transform { 所属 = this });
            场景物体.Add(this);
        }

        public Transform transform => (Transform)组件[0];
        public GameObject gameObject => this;
        public int layer { get; set; }
        public bool activeSelf => 自身激活;
        public bool activeInHierarchy => 自身激活 && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>Live: in the scene (not an asset), not destroyed and active in the hierarchy.</summary>
        internal bool 活着 => !已销毁 && activeInHierarchy && !transform.root.gameObject.是资源;

        public void SetActive(bool value)
        {
            if (自身激活 == value) return;
            自身激活 = value;
            StandInEngine.刷新生命周期(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type) == null) AddComponent(req.m_Type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.所属 = this;
            组件.Add(c);
            StandInEngine.刷新生命周期(this);
            return c;
        }

        public Component GetComponent(Type type) => 组件.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => 组件.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => 组件.OfType<T>().ToArray();
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            transform.子树().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.组件).OfType<T>().ToArray();
        /// <summary>
        /// Inactive ancestors are searched too here, unlike Unity's GetComponentInParent, which by
        /// default looks only on active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        internal override void 销毁()
        {
            if (已销毁) return;
            foreach (Transform t in transform.子树().Reverse().ToList())
            {
                foreach (Component c in t.gameObject.组件.ToList()) StandInEngine.销毁组件(c, false);
                t.gameObject.已销毁 = true;
                场景物体.Remove(t.gameObject);
            }
            transform.SetParent(null);
        }
    }

    public class Component : Object
    {
        internal GameObject 所属;
        public GameObject gameObject => 所属;
        public Transform transform => 所属?.transform;
        public override string name { get => 所属?.name; set { if (所属 != null) 所属.name = value; } }
        public T GetComponent<T>() => 所属.GetComponent<T>();
        public T[] GetComponents<T>() => 所属.GetComponents<T>();
        public bool TryGetComponent<T>(out T component) => 所属.TryGetComponent(out component);
        public T GetComponentInChildren<T>(bool includeInactive = false) => 所属.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => 所属.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => 所属.GetComponentInParent<T>();
        internal override void 销毁() => StandInEngine.销毁组件(this, true);
    }

    public class Behaviour : Component
    {
        bool 启用 = true;
        internal bool 已唤醒, 已启用回调, 已开始;
        public bool enabled
        {
            get => 启用;
            set { if (启用 == value) return; 启用 = value; if (所属 != null) StandInEngine.刷新生命周期(所属); }
        }
        public bool isActiveAndEnabled => 启用 && 所属 != null && 所属.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> 协程 = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (所属 == null || !所属.活着)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine(routine, this);
            协程.Add(c);
            c.推进();
            return c;
        }
        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.结束 = true;
            协程.Remove(routine);
        }
        public void StopAllCoroutines()
        {
            foreach (var c in 协程) c.结束 = true;
            协程.Clear();
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float 秒;
        public WaitForSeconds(float seconds) { 秒 = seconds; }
    }
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float 秒;
        public WaitForSecondsRealtime(float time) { 秒 = time; }
    }
    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> 条件;
        public WaitUntil(Func<bool> predicate) { 条件 = predicate; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        /// <summary>A yielded IEnumerator runs inside this coroutine, and stops with it.</summary>
        readonly Stack<IEnumerator> 例程 = new Stack<IEnumerator>();
        readonly MonoBehaviour 所有者;
        internal bool 结束;
        object 等待;
        float 等待到;
        int 等待帧;

        internal Coroutine(IEnumerator routine, MonoBehaviour owner) { 例程.Push(routine); 所有者 = owner; }

        internal bool 可继续()
        {
            switch (等待)
            {
                case WaitForSeconds _: return Time.time >= 等待到;
                case WaitForSecondsRealtime _: return Time.unscaledTime >= 等待到;
                case WaitUntil w: return w.条件();
                case Coroutine c: return c.结束;
                default: return Time.frameCount > 等待帧;
            }
        }

        internal void 推进()
        {
            bool 有下一步;
            while (true)
            {
                try { 有下一步 = 例程.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogException(e); 例程.Clear(); 有下一步 = false; }
                if (结束) break;
                if (!有下一步) { if (例程.Count > 1) { 例程.Pop(); continue; } break; }
                if (!(例程.Peek().Current is IEnumerator 内层)) break;
                例程.Push(内层);
            }
            if (!有下一步 || 结束) { 结束 = true; 所有者.协程.Remove(this); return; }
            等待 = 例程.Peek().Current;
            等待帧 = Time.frameCount;
            if (等待 is WaitForSeconds s) 等待到 = Time.time + s.秒;
            if (等待 is WaitForSecondsRealtime r) 等待到 = Time.unscaledTime + r.秒;
        }
    }

    /// <summary>Instantiate: clones objects and GameObject trees, as Unity copies serialized fields.</summary>
    static class 克隆
    {
        internal static Object 复制(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            // A material is copied under its source's name, while Unity's Instantiate appends
            // "(Clone)" to the name of every object it clones.
            if (original is Material m) return new Material(m);
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                复制字段(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject 源 = original as GameObject ?? ((Component)original).gameObject;
            var 映射 = new Dictionary<Object, Object>();
            GameObject 根 = 复制树(源, 映射);
            foreach (var 对 in 映射.ToList())
                if (对.Key is Component c && !(c is Transform)) 复制字段(c, 对.Value, 映射);
            foreach (Object o in 映射.Values) if (o is GameObject g) g.是资源 = false;
            根.name = 源.name + "(Clone)";
            if (parent != null) 根.transform.SetParent(parent, false);
            if (position.HasValue) 根.transform.position = position.Value;
            if (rotation.HasValue) 根.transform.rotation = rotation.Value;
            StandInEngine.刷新生命周期(根);
            return original is Component ? 映射[original] : 根;
        }

        static GameObject 复制树(GameObject 源, Dictionary<Object, Object> 映射)
        {
            // Marked as an asset while it is built, so that nothing awakes before its fields are copied.
            var go = new GameObject(源.name) { layer = 源.layer, 是资源 = true };
            if (!源.activeSelf) go.SetActive(false);
            映射[源] = go;
            Transform t = go.transform, st = 源.transform;
            映射[st] = t;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            foreach (Component c in 源.组件.Skip(1))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.所属 = go;
                go.组件.Add(nc);
                映射[c] = nc;
            }
            foreach (Transform 子 in st.子物体.ToList())
                复制树(子.gameObject, 映射).transform.SetParent(t, false);
            return go;
        }

        static readonly Assembly 引擎 = typeof(Object).Assembly;

        static IEnumerable<FieldInfo> 字段(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                 && t != typeof(Component) && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (t.Assembly == 引擎 || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
        }

        static void 复制字段(object 源, object 目标, Dictionary<Object, Object> 映射)
        {
            foreach (FieldInfo f in 字段(源.GetType()))
                if (可序列化(f.FieldType)) f.SetValue(目标, 复制值(f.GetValue(源), 映射));
        }

        /// <summary>
        /// Delegate fields count as copyable here, so a clone shares the original's delegates,
        /// while Unity does not serialize delegates and so does not copy them on Instantiate.
        /// </summary>
        static bool 可序列化(Type t) =>
            t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)
            || (t.IsArray && 可序列化(t.GetElementType()))
            || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && 可序列化(t.GetGenericArguments()[0]))
            || (t.IsClass && t.IsSerializable);

        static object 复制值(object v, Dictionary<Object, Object> 映射)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return 映射.TryGetValue(o, out Object c) ? c : o;
                case string _: return v;
                case Delegate _: return v;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(复制值(a.GetValue(i), 映射), i);
                    return na;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in l) nl.Add(复制值(e, 映射));
                    return nl;
            }
            if (v.GetType().IsValueType) return v;
            object 新 = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(v.GetType());
            复制字段(v, 新, 映射);
            return 新;
        }
    }
}
