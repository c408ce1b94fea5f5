// Stand-in for the Unity engine's rendering data (no renderer): shaders with their property lists,
// materials with property values and keywords, renderers with shared and per-renderer materials,
// line renderers, sprites, textures, audio clips, and an Animator without clips.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShaderPropertyType { Color, Vector, Float, Range, Texture }
}

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly List<Shader> 可查找 = new List<Shader>();
        readonly List<(string 名, ShaderPropertyType 类型, object 默认)> 属性 = new List<(string, ShaderPropertyType, object)>();

        static Shader()
        {
            StandInRegister("Standard", ("_Color", ShaderPropertyType.Color, Color.white), ("_MainTex", ShaderPropertyType.Texture, null),
                ("_EmissionColor", ShaderPropertyType.Color, Color.black));
        }

        /// <summary>STAND-IN ONLY: makes a shader with these properties; a registered one is what Shader.Find
        /// returns (the engine's and the game's shaders), an unregistered one is an asset's own copy.</summary>
        public static Shader StandInCreate(string name, params (string name, ShaderPropertyType type, object defaultValue)[] properties)
        {
            var s = new Shader { name = name };
            s.属性.AddRange(properties);
            return s;
        }
        public static Shader StandInRegister(string name, params (string name, ShaderPropertyType type, object defaultValue)[] properties)
        {
            Shader s = StandInCreate(name, properties);
            可查找.Add(s);
            return s;
        }

        public static Shader Find(string name) => 可查找.LastOrDefault(s => s.name == name);
        public int GetPropertyCount() => 属性.Count;
        public string GetPropertyName(int i) => 属性[i].名;
        public ShaderPropertyType GetPropertyType(int i) => 属性[i].类型;
        internal bool 有(string 名) => 属性.Any(p => p.名 == 名);
        internal object 默认(string 名) => 属性.FirstOrDefault(p => p.名 == 名).默认;
    }

    public class Texture : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts one second here, unlike Unity, where length is the clip's real
        /// duration.
        /// </summary>
        public float length { get; internal set; } = 1f;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> 值 = new Dictionary<string, object>();
        readonly Dictionary<string, (Vector2 缩放, Vector2 偏移)> 贴图变换 = new Dictionary<string, (Vector2, Vector2)>();
        readonly HashSet<string> 关键字 = new HashSet<string>();
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public bool doubleSidedGI { get; set; }
        public bool enableInstancing { get; set; }

        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source) : this(source.shader)
        {
            name = source.name;
            CopyPropertiesFromMaterial(source);
            shaderKeywords = source.shaderKeywords;
            renderQueue = source.renderQueue;
            doubleSidedGI = source.doubleSidedGI;
            enableInstancing = source.enableInstancing;
        }

        public bool HasProperty(string name) => shader != null && shader.有(name);
        object 取(string n) => 值.TryGetValue(n, out object v) ? v : shader?.默认(n);
        public Color GetColor(string name) => 取(name) is Color c ? c : default;
        public void SetColor(string name, Color value) => 值[name] = value;
        public Texture GetTexture(string name) => 取(name) as Texture;
        public void SetTexture(string name, Texture value) => 值[name] = value;
        public Vector2 GetTextureScale(string name) => 贴图变换.TryGetValue(name, out var t) ? t.缩放 : new Vector2(1, 1);
        public Vector2 GetTextureOffset(string name) => 贴图变换.TryGetValue(name, out var t) ? t.偏移 : default;
        public void SetTextureScale(string name, Vector2 value) => 贴图变换[name] = (value, GetTextureOffset(name));
        public void SetTextureOffset(string name, Vector2 value) => 贴图变换[name] = (GetTextureScale(name), value);
        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (var kv in mat.值) 值[kv.Key] = kv.Value;
            foreach (var kv in mat.贴图变换) 贴图变换[kv.Key] = kv.Value;
        }
        public string[] shaderKeywords
        {
            get => 关键字.ToArray();
            set { 关键字.Clear(); foreach (string k in value ?? new string[0]) 关键字.Add(k); }
        }
        public void EnableKeyword(string keyword) => 关键字.Add(keyword);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] 共享 = new Material[0];
        [NonSerialized] bool 已实例化;

        public Material[] sharedMaterials { get => (Material[])共享.Clone(); set { 共享 = (Material[])value.Clone(); 已实例化 = false; } }
        /// <summary>The first read gives this renderer its own copies of the materials.</summary>
        public Material[] materials
        {
            get
            {
                if (!已实例化)
                {
                    共享 = 共享.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                    已实例化 = true;
                }
                return (Material[])共享.Clone();
            }
        }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] 点 = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => 点[index] = position;
        public Vector3 GetPosition(int index) => 点[index];
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>Leaves a one-shot source at the point for the clip's length.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            go.AddComponent<AudioSource>().clip = clip;
            // No sound plays here; the GameObject only exists until the delayed Destroy, while
            // Unity also plays the clip.
            Object.Destroy(go, clip.length);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string 名;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => 名 == name;
    }

    /// <summary>No clips: any state name plays, each state lasts one second, time advances each frame.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;
        string 状态;
        float 时间;
        (string 名, float 时间)? 待播放;

        /// <summary>Takes effect at the next Update, as in Unity; without a time, the state playing goes on.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) =>
            待播放 = (stateName, normalizedTime);
        /// <summary>No state machine, so a trigger leads nowhere.</summary>
        public void SetTrigger(string name) { }
        /// <summary>
        /// Always false here, since there are no transitions, while Unity reports true during a
        /// transition.
        /// </summary>
        public bool IsInTransition(int layerIndex) => false;
        /// <summary>
        /// The layer index is ignored here, so every layer reports the same state, while Unity
        /// keeps a state for each layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { 名 = 状态, normalizedTime = 时间 };

        public void Update(float deltaTime)
        {
            if (待播放.HasValue)
            {
                var (名, t) = 待播放.Value;
                if (!float.IsNegativeInfinity(t)) 时间 = t;
                else if (名 != 状态) 时间 = 0f;
                状态 = 名;
                待播放 = null;
            }
            if (状态 != null) 时间 += deltaTime * speed;
        }
    }
}
