// Stand-in for the rest of the Unity engine that EvreTo calls (not the engine): Debug (to the
// console), Gizmos (no view to draw into), inspector attributes, UnityEvent, SceneManager and
// AssetBundle (reads the placeholder bundle's plain text, one asset a line).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Debug
    {
        static void 写(string 级别, object message, Object context) =>
            Console.WriteLine($"[{级别}] {message}{(context != null ? $" ({context.name})" : "")}");
        public static void Log(object message, Object context = null) => 写("Log", message, context);
        public static void LogWarning(object message, Object context = null) => 写("Warning", message, context);
        public static void LogError(object message, Object context = null) => 写("Error", message, context);
        public static void LogException(Exception exception) => 写("Exception", exception, null);
        /// <summary>No view to draw into.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    /// <summary>No scene view to draw into.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    /// <summary>
    /// These constructors drop their arguments, whereas Unity's attributes keep them in public
    /// readonly fields (header, tooltip, min and max, menuItem) that editor code can read.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type;
        public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
    }

    /// <summary>One asset a line: type, name, then what the code reads of it (see the bundle's header).</summary>
    public class AssetBundle : Object
    {
        readonly List<Object> 资源 = new List<Object>();

        public static AssetBundle LoadFromStream(Stream stream)
        {
            var bundle = new AssetBundle();
            var shaders = new Dictionary<string, Shader>();
            using (var reader = new StreamReader(stream))
                for (string line; (line = reader.ReadLine()) != null;)
                {
                    string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (w.Length < 2 || w[0].StartsWith("#")) continue;
                    bundle.资源.Add(读资源(w, shaders));
                }
            return bundle;
        }

        static Object 读资源(string[] w, Dictionary<string, Shader> shaders)
        {
            string 名 = w[1];
            switch (w[0])
            {
                case "GameObject":
                    var go = StandInEngine.MakePrefab(new GameObject(名));
                    foreach (string 类型 in w.Skip(2)) go.AddComponent(找类型(类型));
                    return go;
                case "Material":
                    if (!shaders.TryGetValue(w[2], out Shader s)) shaders[w[2]] = s = Shader.StandInCreate(w[2]);
                    return new Material(s) { name = 名 };
                case "Sprite": return new Sprite { name = 名 };
                case "AudioClip": return new AudioClip { name = 名 };
                default:
                    // A ScriptableObject of the game's; each further word Field:a,b sets an array field, one
                    // element made from each string.
                    var so = ScriptableObject.CreateInstance(找类型(w[0]));
                    so.name = 名;
                    foreach (string 项 in w.Skip(2))
                    {
                        string[] kv = 项.Split(':');
                        var f = so.GetType().GetField(kv[0]);
                        Type e = f.FieldType.GetElementType();
                        string[] vals = kv[1].Split(',');
                        var arr = Array.CreateInstance(e, vals.Length);
                        for (int i = 0; i < vals.Length; i++) arr.SetValue(e == typeof(string) ? vals[i] : Activator.CreateInstance(e, vals[i]), i);
                        f.SetValue(so, arr);
                    }
                    return so;
            }
        }

        static Type 找类型(string 名) =>
            AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(名)).FirstOrDefault(t => t != null)
            ?? throw new TypeLoadException("AssetBundle: no type " + 名);

        public T LoadAsset<T>(string name) where T : Object => 资源.OfType<T>().FirstOrDefault(o => o.name == name);
        public T[] LoadAllAssets<T>() where T : Object => 资源.OfType<T>().ToArray();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>The stand-in has no inspector: listeners added in code count as its persistent calls.</summary>
    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> 监听 = new List<UnityAction>();
        public void AddListener(UnityAction call) => 监听.Add(call);
        public void RemoveListener(UnityAction call) => 监听.Remove(call);
        public int GetPersistentEventCount() => 监听.Count;
        public void Invoke() { foreach (var a in 监听.ToList()) a(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene 当前 = new Scene { name = "SampleScene" };
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static Scene GetActiveScene() => 当前;

        /// <summary>Unloads the current scene, destroys what isn't kept, then loads the named one.</summary>
        public static void LoadScene(string sceneName)
        {
            // The unload, the destroying and the load all finish within this call, whereas Unity's
            // LoadScene completes the switch only during the next frame.
            sceneUnloaded?.Invoke(当前);
            foreach (GameObject go in GameObject.场景物体.Where(g => g.transform.parent == null && !g.保留).ToList())
                Object.Destroy(go);
            当前 = new Scene { name = sceneName };
            sceneLoaded?.Invoke(当前, LoadSceneMode.Single);
        }
    }
}
