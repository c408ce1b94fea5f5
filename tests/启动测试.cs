/*
 * xUnit tests that load the plugin through 测试宿主 and check its effects on the game. The first test
 * checks that a Harmony prefix owned by "com.EvreTo.HarmonyLib" is attached to
 * HealthHandler.TakeDamage. It also checks that loading finished only after the service appeared.
 * The second test starts a fresh scene and looks up registered blueprints, abilities, props and
 * projectiles by DatabaseID through 取. It then spawns the golem to confirm its stats reach a live
 * unit.
 */
using System.Linq;
using HarmonyLib;
using EvreTo.角色类.青铜石像23;
using Landfall.TABS;
using Xunit;

public class 启动测试
{
    [Fact]
    public void 插件加载_补丁生效且等到服务出现才继续()
    {
        测试宿主.确保已加载();
        Assert.Contains("已加载EvreTo", 测试宿主.加载输出);
        Assert.Contains("模组 EvreTo 已加载！", 测试宿主.加载输出);
        var 补丁 = Harmony.GetPatchInfo(AccessTools.Method(typeof(HealthHandler), "TakeDamage"));
        Assert.Contains(补丁.Prefixes, p => p.owner == "com.EvreTo.HarmonyLib");
        // False here together with 已完成 being true shows that completion waited until the service
        // existed.
        Assert.False(测试宿主.服务出现前已完成);
        Assert.True(测试宿主.已完成);
    }
}

public class 内容测试
{
    /// <summary>
    /// Fetches the named content dictionary through 获取字典 and indexes it by the (mod, id) pair; a
    /// missing key throws, so a missing registration fails the test.
    /// </summary>
    static T 取<T>(string 字典, int mod, int id) where T : UnityEngine.Object =>
        youMod_Name.物品添加类.获取工具.获取字典<T>(字典)[new DatabaseID(mod, id)];

    [Fact]
    public void 注册_古铜龙傀儡与火焰士兵进入游戏内容()
    {
        测试宿主.新场景();
        var 古铜 = 取<UnitBlueprint>("m_unitBlueprints", -5, 6586743);
        var 火蝠 = 取<UnitBlueprint>("m_unitBlueprints", -5, 6452382);
        Assert.Equal(("UNIT_GUTONGLONGKUILUI", "古铜龙傀儡icon", "石龙模型qedfds"), (古铜.Entity.Name, 古铜.Entity.SpriteIcon.name, 古铜.UnitBase.name));
        Assert.Equal((9500f, 13000u, 4f, 10f, "QINGLONG_SHIXIANG", "Footsteps/IceGiant"),
            (古铜.health, 古铜.forceCost, 古铜.sizeMultiplier, 古铜.massMultiplier, 古铜.Entity.UnlockKey, 古铜.footRef));
        Assert.Equal(("火焰小兵模型kdfj", "火焰大刀2343"), (火蝠.UnitBase.name, 火蝠.RightWeapon.name));
        // Assert.Same requires the summoning component in the golem model to hold the registered
        // flame soldier blueprint itself.
        Assert.Same(火蝠, 古铜.UnitBase.GetComponentInChildren<周围随机位置生成单位>().单位蓝图);
        Assert.Same(火蝠, 取<UnityEngine.GameObject>("m_abilities", -3, 52033426).GetComponentInChildren<周围随机位置生成单位>().单位蓝图);
        // The five consecutive ids from 52033422 must map, in order, to these ability names.
        Assert.Equal(new[] { "大型剑雨", "激光吐息", "熔渣凝聚", "白色冲击波", "红色冲击波" },
            Enumerable.Range(52033422, 5).Select(i => 取<UnityEngine.GameObject>("m_abilities", -3, i).name));
        // Joins every GameObject name in a dictionary with commas, so membership and prefix counts
        // can be checked on one string.
        string 名字(string 字典) => string.Join(",", youMod_Name.物品添加类.获取工具.获取字典<UnityEngine.GameObject>(字典).Values.Select(g => g.name));
        Assert.Equal(6, 名字("m_characterProps").Split(',').Count(n => n.StartsWith("青铜龙象服饰_")));
        Assert.Contains("火焰箭矢sdcg", 名字("m_projectiles"));
        Assert.Contains("纯粹火焰吐息", 名字("m_abilities"));
        Assert.Contains("火焰吐息_青铜石像", 名字("m_abilities"));
        Assert.Contains(古铜, youMod_Name.物品添加类.游戏内容工具.获取原版派系(new DatabaseID(-1, 874593522)).Units);
        Assert.All(EvreTo.UManager.modsb.LoadAllAssets<UnityEngine.Material>(), m => Assert.Same(UnityEngine.Shader.Find("Standard"), m.shader));

        // Unity appends a suffix such as "(Clone)" to instantiated weapons, hence StartsWith.
        var 单位 = 古铜.Spawn(UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity, Team.Blue, 1f).GetComponent<Unit>();
        Assert.Equal(9500f, 单位.data.health);
        Assert.StartsWith("古铜大刀sdfasd", 单位.WeaponHandler.rightWeapon.name);
        Assert.StartsWith("古铜盾牌fsdsdf", 单位.WeaponHandler.leftWeapon.name);
    }

    [Fact]
    public void 获取原版内容游戏物品_返回字典中该id的物体()
    {
        测试宿主.确保已加载();
        var 原版剑 = 取<UnitBlueprint>("m_unitBlueprints", -1, 1000).RightWeapon;
        // The weapons lookup for id (-1, 1002) must return the very object that vanilla blueprint
        // (-1, 1000) holds as its right weapon.
        Assert.Same(原版剑, youMod_Name.物品添加类.获取工具.获取原版内容游戏物品("m_weapons", new DatabaseID(-1, 1002)));
    }
}
