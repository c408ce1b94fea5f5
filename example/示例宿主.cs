// The example host: it does the game's and BepInEx's part (the game is not here, see the README's
// stand-ins), loads EvreTo as BepInEx does and prints what the game then holds.
using System;
using System.Linq;
using BepInEx.Bootstrap;
using DM;
using Landfall.TABS;
using UnityEngine;
using UnityEngine.SceneManagement;
using youMod_Name.物品添加类;

public static class 示例宿主
{
    public const string 单位键 = "UNIT_GUTONGLONGKUILUI";

    /// <summary>The game boots its content database with its own content.</summary>
    public static void 启动游戏() => ContentDatabase.Instance();

    /// <summary>BepInEx loads the plug-in, before the game's services exist.</summary>
    public static void 加载插件() => Chainloader.LoadPlugins(typeof(EvreTo.UManager).Assembly);

    /// <summary>The game puts up its services: the locator with the sound player (its main bank) and the save loader.</summary>
    public static GameObject 放置服务()
    {
        var go = new GameObject("ServiceLocator");
        go.AddComponent<ServiceLocator>();
        var bank = ScriptableObject.CreateInstance<SoundBank>();
        bank.Categories = new[] { new SoundBankCategory("Misc Attack Vocals"), new SoundBankCategory("Footsteps") };
        go.AddComponent<SoundPlayer>().soundBank = bank;
        go.AddComponent<SaveLoaderService>();
        UnityEngine.Object.DontDestroyOnLoad(go);
        return go;
    }

    /// <summary>Frames pass until the start coroutine has added the golem's name, its last step.</summary>
    public static bool 等待启动完成() =>
        StandInEngine.TickUntil(() => Localizer.GetText(单位键, Localizer.Language.English) != 单位键);

    public static void Main()
    {
        启动游戏();
        加载插件();
        StandInEngine.Tick(5);
        放置服务();
        if (!等待启动完成()) { Console.WriteLine("EvreTo did not finish starting."); Environment.Exit(1); }
        SceneManager.LoadScene("05_AsiaTemple_VC");

        Faction faction = 游戏内容工具.获取原版派系(new DatabaseID(-1, 874593522));
        UnitBlueprint golem = faction.Units.Single(u => u.Entity.Name == 单位键);
        Console.WriteLine($"\nFaction {faction.name}: {string.Join(", ", faction.Units.Select(u => u.name))}");
        foreach (Localizer.Language l in Enum.GetValues(typeof(Localizer.Language)))
            Console.WriteLine($"  {l,-8} {Localizer.GetText(单位键, l)}");
        Console.WriteLine($"Golem {golem.Entity.GUID}: health {golem.health}, forceCost {golem.forceCost}, size {golem.sizeMultiplier}, " +
            $"weapons {golem.RightWeapon.name} / {golem.LeftWeapon.name}, unlock {golem.Entity.UnlockKey}");
        Console.WriteLine($"Main sound bank categories: {ServiceLocator.GetService<SoundPlayer>().soundBank.Categories.Length}");
        Transform statue = UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name.StartsWith("青龙石像隐藏项目"));
        Console.WriteLine(statue != null ? $"Hidden statue in {SceneManager.GetActiveScene().name} at {statue.position}" : "No hidden statue");
    }
}
