/*
 * BepInEx plugin entry point. Awake applies every Harmony patch found in this assembly, then
 * starts a coroutine. The coroutine loads the mod's bundle and content first, then waits for the
 * game's services before it merges sounds, adds a persistent scene helper and adds languages.
 */
using BepInEx;
using HarmonyLib;
using System.Collections;
using UnityEngine;

namespace EvreTo
{
    [BepInPlugin("EvreTo", "EvreTo", "1.0.0")]

    internal class Loader : BaseUnityPlugin
    {
        private void Awake()
        {
            Debug.Log("已加载EvreTo");
            new Harmony("com.EvreTo.HarmonyLib").PatchAll(typeof(Loader).Assembly);
            Logger.LogInfo($"模组 {typeof(Loader).Assembly.GetName().Name} 已加载！");
            StartCoroutine(call());
        }
        IEnumerator call()
        {
            UManager.Init();
            // Init has already run at this point. These polls hold the rest of the coroutine until
            // a ServiceLocator exists and can return an ISaveLoaderService. A further 0.3 s of
            // unscaled time then passes.
            yield return new WaitUntil(() => FindObjectOfType<ServiceLocator>() != null);
            yield return new WaitUntil(() => ServiceLocator.GetService<ISaveLoaderService>() != null);
            yield return new WaitForSecondsRealtime(0.3f);
            // 合并音效库 needs both the SoundPlayer service and modsb from Init, which is why it runs
            // only after the waits.
            UManager.合并音效库();
            GameObject 老星辰生日_IXRORA = new GameObject("老星辰生日_IXRORA");
            // DontDestroyOnLoad keeps this holder and its component alive across scene loads.
            DontDestroyOnLoad(老星辰生日_IXRORA);
            老星辰生日_IXRORA.AddComponent<角色类.青铜石像23.场景管理器添加隐藏物体>();
            物品添加类.多国语言部分.添加语言();
        }
    }
}
