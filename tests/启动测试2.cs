/*
 * Tests for merging sound banks, adding translations, spawning a hidden scene object, inserting
 * units into a faction, and repairing materials. 测试宿主 is shared by all of them. 确保已加载 loads the
 * plugin, 新场景 resets the scene, and 捕获 returns the log text that a call produces. Tests that break
 * shared objects put them back before finishing, so later tests still see the loaded game state.
 */
using System.Linq;
using EvreTo;
using EvreTo.物品添加类;
using EvreTo.角色类;
using Landfall.TABS;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class 声音语言场景测试
{
    static SoundBank 主音效 => ServiceLocator.GetService<SoundPlayer>().soundBank;

    [Fact]
    public void 合并音效_主SoundBank获得资源包的类别()
    {
        测试宿主.确保已加载();
        // The main bank keeps its own two categories first, and the two from the asset bundle
        // follow in that order.
        Assert.Equal(new[] { "Misc Attack Vocals", "Footsteps", "古铜龙吼叫", "古铜龙脚步" }, 主音效.Categories.Select(c => c.categoryName));
    }

    [Fact]
    public void 合并音效_缺服务或缺主SoundBank时报错且不改动()
    {
        测试宿主.确保已加载();
        SoundPlayer 播放器 = ServiceLocator.GetService<SoundPlayer>();
        SoundBank 原主音效 = 播放器.soundBank;
        int 原数量 = 原主音效.Categories.Length;
        // With the player object inactive the service lookup is expected to fail, giving the first
        // message. A null soundBank then gives the second.
        播放器.gameObject.SetActive(false);
        Assert.Contains("无法获取SoundPlayer服务", 测试宿主.捕获(UManager.合并音效库));
        播放器.gameObject.SetActive(true);
        播放器.soundBank = null;
        Assert.Contains("SoundPlayer中的soundBank为空", 测试宿主.捕获(UManager.合并音效库));
        // Restoring the bank keeps later tests working. The unchanged count proves neither failed
        // merge touched it.
        播放器.soundBank = 原主音效;
        Assert.Equal(原数量, 原主音效.Categories.Length);
    }

    [Fact]
    public void 添加语言_八种语言都有名字()
    {
        测试宿主.确保已加载();
        Assert.Equal("古铜龙傀儡", Localizer.GetText("UNIT_GUTONGLONGKUILUI", Localizer.Language.Chinese));
        Assert.Equal("Golem Drago di Bronzo", Localizer.GetText("UNIT_GUTONGLONGKUILUI", Localizer.Language.Italian));
    }

    [Fact]
    public void 语言添加_格式错误或重复添加时不添加()
    {
        测试宿主.确保已加载();
        // Exactly eight '#'-separated parts are required, and a part holding only a space counts
        // as empty.
        Assert.Contains("需要8种语言，但只提供了7种", 测试宿主.捕获(() => 多国语言部分.语言添加("TEST_七段", "a#b#c#d#e#f#g")));
        Assert.Contains("翻译内容为空", 测试宿主.捕获(() => 多国语言部分.语言添加("TEST_空段", "a#b# #d#e#f#g#h")));
        // A rejected key was never added, so GetText returns the key itself.
        Assert.Equal("TEST_七段", Localizer.GetText("TEST_七段", Localizer.Language.English));
        Assert.Equal("TEST_空段", Localizer.GetText("TEST_空段", Localizer.Language.English));
        // A second full pass finds every key already present, logs that nothing was added, and
        // leaves the existing English text in place.
        Assert.Contains("未添加任何新翻译", 测试宿主.捕获(多国语言部分.添加语言));
        Assert.Equal("Bronze Dragon Golem", Localizer.GetText("UNIT_GUTONGLONGKUILUI", Localizer.Language.English));
    }

    static GameObject[] 石像() => Object.FindObjectsOfType<Transform>().Where(t => t.name == "青龙石像隐藏项目(Clone)").Select(t => t.gameObject).ToArray();

    [Fact]
    public void 隐藏物体_只在寺庙场景原点生成()
    {
        测试宿主.新场景();
        Assert.Empty(石像());
        // An extra manager that is destroyed at once must not cause a second statue when the
        // temple scene loads.
        Object.Destroy(new GameObject("另一个").AddComponent<EvreTo.角色类.青铜石像23.场景管理器添加隐藏物体>());
        SceneManager.LoadScene("05_AsiaTemple_VC");
        Assert.Equal(Vector3.zero, Assert.Single(石像()).transform.position);
        SceneManager.LoadScene("其他场景");
        Assert.Empty(石像());
    }
}

public class 派系与材质测试
{
    static UnitBlueprint 蓝图(int id, uint 花费)
    {
        // Each blueprint gets mod id -9, so equal ids mean duplicates.
        var b = ScriptableObject.CreateInstance<UnitBlueprint>();
        b.Entity.GUID = new DatabaseID(-9, id);
        b.forceCost = 花费;
        return b;
    }

    [Fact]
    public void 添加单位到指定派系_已有单位在前_去重_排序_空输入()
    {
        // C shares id 1 with A, so deduplication drops it, and the null entry is skipped; existing
        // units stay first.
        UnitBlueprint A = 蓝图(1, 300), B = 蓝图(2, 100), C = 蓝图(1, 50), D = 蓝图(3, 200);
        var 派系 = ScriptableObject.CreateInstance<Faction>();
        派系.Units = new[] { A, B };
        UManager.添加单位到指定派系(new[] { C, null }, 派系, 去重: true);
        Assert.Equal(new[] { A, B }, 派系.Units);
        // Sorting by forceCost gives B 100, D 200, A 300.
        UManager.添加单位到指定派系(D, 派系, 自动排序: true);
        Assert.Equal(new[] { B, D, A }, 派系.Units);
        // An empty array and a null single unit both leave the list unchanged.
        UManager.添加单位到指定派系(new UnitBlueprint[0], 派系);
        UManager.添加单位到指定派系((UnitBlueprint)null, 派系);
        Assert.Equal(new[] { B, D, A }, 派系.Units);
    }

    [Fact]
    public void 材质修复_Standard换副本_其他材质就地调亮_空物体警告()
    {
        测试宿主.新场景();
        Assert.Contains("目标物体为 null", 测试宿主.捕获(() => 材质修复工具.材质修复(null)));

        // Registers a Game/Toon shader with a _MainColor color property so a non-Standard material
        // can be built.
        Shader 游戏着色器 = Shader.StandInRegister("Game/Toon", ("_MainColor", UnityEngine.Rendering.ShaderPropertyType.Color, Color.white));
        var 标准 = new Material(Shader.StandInCreate("Standard")) { name = "铜" };
        标准.SetColor("_Color", new Color(0.4f, 0.4f, 0.4f));
        var 其他 = new Material(Shader.StandInCreate("Game/Toon")) { name = "火" };
        其他.SetColor("_MainColor", new Color(0.2f, 0.2f, 0.2f));
        var 物体 = new GameObject("模型");
        var 子 = new GameObject("子");
        子.transform.SetParent(物体.transform);
        子.AddComponent<Renderer>().sharedMaterials = new[] { 标准, 其他 };

        // With factor 2 the Standard material is replaced by a renamed copy with _Color 0.4
        // doubled to 0.8, while the original keeps 0.4. The Game/Toon material stays the same
        // instance with its shader and a _MainColor of 0.4.
        材质修复工具.材质修复(物体, 2f);
        Material[] 结果 = 子.GetComponent<Renderer>().sharedMaterials;
        Assert.Equal("铜 (Standard修复)", 结果[0].name);
        Assert.Equal(0.8f, 结果[0].GetColor("_Color").r, 4);
        Assert.Equal(0.4f, 标准.GetColor("_Color").r, 4);
        Assert.Same(其他, 结果[1]);
        Assert.Same(游戏着色器, 其他.shader);
        Assert.Equal(0.4f, 其他.GetColor("_MainColor").r, 4);
    }
}
