// Stand-in for BepInEx (not BepInEx): the plug-in attribute, BaseUnityPlugin with its Logger, a
// log source that writes to the console, and a stand-in chainloader call that loads an
// assembly's [BepInPlugin] classes onto a kept manager object, as BepInEx does in the game.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
        public BepInPlugin(string GUID, string Name, string Version) { this.GUID = GUID; this.Name = Name; this.Version = Version; }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected Logging.ManualLogSource Logger { get; }
        protected BaseUnityPlugin()
        {
            Logger = new Logging.ManualLogSource(GetType().GetCustomAttribute<BepInPlugin>()?.Name ?? GetType().Name);
        }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        readonly string 来源;
        public ManualLogSource(string sourceName) { 来源 = sourceName; }
        public void LogInfo(object data) => Console.WriteLine($"[Info   :{来源,10}] {data}");
    }
}

namespace BepInEx.Bootstrap
{
    /// <summary>STAND-IN ONLY: loads plug-ins as BepInEx's chainloader does in the game.</summary>
    public static class Chainloader
    {
        public static GameObject ManagerObject { get; private set; }

        /// <summary>Adds each [BepInPlugin] class of the assembly to the kept manager object; its Awake runs then.</summary>
        public static BaseUnityPlugin[] LoadPlugins(Assembly assembly)
        {
            if (ManagerObject == null)
            {
                ManagerObject = new GameObject("BepInEx_Manager");
                UnityEngine.Object.DontDestroyOnLoad(ManagerObject);
            }
            return assembly.GetTypes()
                .Where(t => typeof(BaseUnityPlugin).IsAssignableFrom(t) && !t.IsAbstract && t.IsDefined(typeof(BepInPlugin), false))
                .Select(t => (BaseUnityPlugin)ManagerObject.AddComponent(t)).ToArray();
        }
    }
}
