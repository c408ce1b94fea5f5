/*
 * Tests unit selection by 碰撞检测获取单位基类 for each 施加方式, the damage and push of 圆形baozha版本, a timed
 * burn trigger zone, the playback events of 动画控制器额sds, and indexed events of 指定动画事件adsxe. Scenes
 * are built with the 测试宿主 helpers and advanced with StandInEngine.Tick. The assertions then read
 * health, velocities, attached components or recorded callbacks.
 */
using System.Collections.Generic;
using System.Linq;
using EvreTo.角色类;
using EvreTo.角色类.动画相关;
using EvreTo.角色类.青铜石像23;
using EvreTo.角色类.青铜石像sdajf;
using Landfall.TABS;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using static 测试宿主;

public class 检测与伤害测试
{
    /// <summary>
    /// Overrides only the final callback, keeping the units the base class hands over so each 开始检测
    /// result can be inspected.
    /// </summary>
    class 记录检测 : 碰撞检测获取单位基类
    {
        public Unit[] 受影响;
        public override void 完成所有检测(Unit 召唤者, Unit[] 受影响者) => 受影响 = 受影响者;
    }

    [Fact]
    public void 碰撞检测_四种施加方式筛选单位_效果只加一次之后Ping()
    {
        新场景();
        Unit 自己 = 生成单位(Team.Red, Vector3.zero), 友军 = 生成单位(Team.Red, new Vector3(2, 0, 0));
        Unit 敌人 = 生成单位(Team.Blue, new Vector3(3, 0, 0));
        // This blue unit at x = 20 appears in none of the expected sets below, so it must fall
        // outside the detection.
        生成单位(Team.Blue, new Vector3(20, 0, 0));
        var 效果预制 = StandInEngine.MakePrefab(new GameObject("效果")).AddComponent<效果事件Hesed_Mod>();
        int 执行 = 0, 叠加 = 0;
        (效果预制.执行效果事件 = new UnityEvent()).AddListener(() => 执行++);
        (效果预制.叠加效果事件 = new UnityEvent()).AddListener(() => 叠加++);
        var 检测 = 挂<记录检测>(自己);
        // 检测层 is a layer mask, so the unit layer number is turned into its single bit.
        检测.检测层 = 1 << UnitBlueprint.UnitLayer;
        StandInEngine.Tick();

        var 期望 = new Dictionary<碰撞检测获取单位基类.施加方式, Unit[]>
        {
            { 碰撞检测获取单位基类.施加方式.对敌方, new[] { 敌人 } },
            { 碰撞检测获取单位基类.施加方式.全部, new[] { 自己, 友军, 敌人 } },
            { 碰撞检测获取单位基类.施加方式.对自己和对于, new[] { 自己, 友军 } },
            { 碰撞检测获取单位基类.施加方式.仅自己, new[] { 自己 } },
        };
        foreach (var 项 in 期望)
        {
            检测.效果施加对应 = 项.Key;
            检测.开始检测();
            // The units are compared as sets, so the order in which they are detected does not
            // matter.
            Assert.Equal(项.Value.ToHashSet(), 检测.受影响.ToHashSet());
        }

        检测.效果施加对应 = 碰撞检测获取单位基类.施加方式.对敌方;
        检测.效果设置 = 效果预制;
        // Detecting twice with the same 效果设置 must leave exactly one effect on the enemy. Its 执行
        // and 叠加 events must each run once, and its TeamHolder must carry the caster's Red team.
        检测.开始检测();
        检测.开始检测();
        var 效果 = Assert.Single(敌人.GetComponentsInChildren<效果事件Hesed_Mod>());
        Assert.Equal((1, 1, Team.Red), (执行, 叠加, 效果.GetComponent<TeamHolder>().team));
    }

    [Fact]
    public void 圆形爆炸_伤害并把刚体推离中心()
    {
        新场景();
        Unit 敌人 = 生成单位(Team.Blue, new Vector3(3, 0, 0), 1000f);
        var 爆炸物 = new GameObject("爆炸");
        // The object is activated only after team, 检测方式 and layer are set, so anything that runs
        // on activation sees them.
        爆炸物.SetActive(false);
        爆炸物.AddComponent<TeamHolder>().team = Team.Red;
        var 爆炸 = 爆炸物.AddComponent<圆形baozha版本>();
        爆炸.sss = 碰撞检测获取单位基类.检测方式.物体;
        爆炸.检测层 = 1 << UnitBlueprint.UnitLayer;
        爆炸物.SetActive(true);
        StandInEngine.Tick();
        爆炸.开始检测();
        // The enemy starts at 1000 and is expected to end at 100. Its positive x velocity means it
        // was pushed away from the centre, because it stands at x = 3.
        Assert.Equal(100f, 敌人.data.health);
        Assert.True(敌人.data.mainRig.velocity.x > 0f);
    }

    [Fact]
    public void 烫伤_定时伤害敌人_不伤己方_离开后重新计时()
    {
        新场景();
        Unit 己方 = 生成单位(Team.Red, Vector3.zero);
        Unit 敌人 = 生成单位(Team.Blue, new Vector3(1, 0, 0));
        var 烫伤 = 挂<烫伤脚本23>(己方, new Vector3(0, 1, 0));
        烫伤.目标层 = 1 << UnitBlueprint.UnitLayer;
        // The 4×2×4 trigger box sits 1 above 己方 at the origin, so it covers both units; only the
        // enemy may take damage.
        var 触发区 = 烫伤.gameObject.AddComponent<BoxCollider>();
        触发区.isTrigger = true;
        触发区.size = new Vector3(4, 2, 4);
        StandInEngine.Tick(25);
        Assert.Equal(60f, 敌人.data.health);
        Assert.Equal(100f, 己方.data.health);

        StandInEngine.Tick(13);
        // The enemy leaves the zone for one frame and comes back, which must restart its timer. It
        // is expected to reach 40 only after 8 frames back inside.
        敌人.transform.position = new Vector3(30, 0, 0);
        StandInEngine.Tick();
        敌人.transform.position = new Vector3(1, 0, 0);
        StandInEngine.Tick(8);
        Assert.Equal(40f, 敌人.data.health);
    }
}

public class 动画事件测试
{
    [Fact]
    public void 动画控制器_默认动画_播放暂停跳转停止与事件()
    {
        新场景();
        var go = new GameObject("动画");
        // The listeners are attached before activation, because the first 开始 recorded comes from
        // the default Idle animation starting when the object is activated.
        go.SetActive(false);
        var 控制 = go.AddComponent<动画控制器额sds>();
        var 事件 = new List<string>();
        (控制.OnAnimationStarted = new UnityEvent()).AddListener(() => 事件.Add("开始"));
        (控制.OnAnimationCompleted = new UnityEvent()).AddListener(() => 事件.Add("完成"));
        (控制.OnAnimationInterrupted = new UnityEvent()).AddListener(() => 事件.Add("中断"));
        go.SetActive(true);
        Animator 动画机 = go.GetComponent<Animator>();
        Assert.True(控制.IsAnimationPlaying("Idle"));
        StandInEngine.Tick(55);
        Assert.Equal(new[] { "开始", "完成" }, 事件);

        控制.PlayAnimationFromBeginning("攻击");
        StandInEngine.Tick(10);
        控制.PauseAnimation();
        float 进度 = 控制.GetCurrentAnimationProgress();
        StandInEngine.Tick(10);
        Assert.Equal(进度, 控制.GetCurrentAnimationProgress());
        控制.ResumeAnimation();
        // A negative speed of −2 is expected to give animator speed 0. Toggling pause afterwards
        // is expected to give speed 1.
        控制.SetAnimationSpeed(-2f);
        Assert.Equal(0f, 动画机.speed);
        控制.ToggleAnimationPause();
        Assert.Equal(1f, 动画机.speed);
        控制.SetAnimationTime(1.5f);
        // Setting time 1.5 is expected to clamp normalizedTime to 1.
        Assert.Equal(1f, 动画机.GetCurrentAnimatorStateInfo(0).normalizedTime);
        控制.StopAnimation();
        StandInEngine.Tick();
        Assert.True(动画机.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        // Stopping 攻击 adds 中断 rather than 完成 and falls back to Idle. Playing 踏地 records its 开始 at
        // once, before any tick.
        Assert.Equal(new[] { "开始", "完成", "开始", "中断" }, 事件);
        控制.PlayAnimationFromBeginning("踏地");
        Assert.Equal(new[] { "开始", "完成", "开始", "中断", "开始" }, 事件);
    }

    [Fact]
    public void 指定动画事件_按索引触发_越界或空槽不触发_批量含两端()
    {
        var 组件 = new GameObject("动画事件").AddComponent<指定动画事件adsxe>();
        var 触发 = new List<int>();
        // The array has four slots with slot 2 left null. Index 4 is out of range and index 2 is
        // empty; each must produce text containing the matching message and fire nothing.
        组件.事件组 = new UnityEvent[4];
        foreach (int i in new[] { 0, 1, 3 }) { int k = i; (组件.事件组[i] = new UnityEvent()).AddListener(() => 触发.Add(k)); }
        组件.激活指定事件(1);
        Assert.Contains("超出范围", 捕获(() => 组件.激活指定事件(4)));
        Assert.Contains("未设置", 捕获(() => 组件.激活指定事件(2)));
        组件.批量触发事件(0, 3);
        // The batch call fires indices 0 to 3 inclusive and skips empty slot 2. Added after the
        // earlier single 1, this gives [1, 0, 1, 3].
        Assert.Equal(new[] { 1, 0, 1, 3 }, 触发);
    }
}
