/*
 * Tests bone, motion, event and weapon components: 披风脚本asd, 旋转动画器dsfgf, 天地环砸击, 单位击倒效果, 平滑跟随目标121
 * and 面向敌方骨骼系统. It also covers gated and distance-based events, 迅速绑定武器, the piercing 激光攻击脚本 and
 * aaa延迟间隔事件管理器. Transforms are built with the 物体 helper, frames advance with StandInEngine.Tick,
 * and the assertions compare positions, angles, scales and callback counts.
 */
using System.Collections.Generic;
using System.Linq;
using EvreTo.角色类.青铜石像sdajf;
using Landfall.TABS;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using static 测试宿主;

public class 骨骼与动作测试
{
    static Transform 物体(string 名, Vector3 位置, Transform 父 = null)
    {
        var t = new GameObject(名).transform;
        // The parent is set first, without keeping the world pose, so 位置 is read as local to 父;
        // with no parent it is a world position.
        t.SetParent(父, false);
        t.localPosition = 位置;
        return t;
    }

    [Fact]
    public void 披风_骨骼按静止偏移跟随根_拉伸不超过上限()
    {
        新场景();
        Transform 根 = 物体("披风根", new Vector3(0, 5, 0));
        // The bones are unparented and sit at y = 4, 3 and 2, one step apart below the root at y =
        // 5; these offsets are their rest offsets.
        var 骨骼 = Enumerable.Range(1, 3).Select(i => 物体("骨" + i, new Vector3(0, 5 - i, 0))).ToList();
        var 披风 = 根.gameObject.AddComponent<披风脚本asd>();
        披风.根部披风 = 根;
        披风.披风骨骼组 = 骨骼;
        StandInEngine.Tick();
        根.position = new Vector3(5, 5, 0);
        StandInEngine.Tick();
        // After the root jumps 5 along x, the first bone must come within about 0.5 of its rest
        // spot (5, 4, 0) in a single frame, so the stretch limit pulls it along.
        Assert.InRange(Vector3.Distance(骨骼[0].position, new Vector3(5, 4, 0)), 0f, 0.5001f);
        StandInEngine.Tick(300);
        // After 300 frames every bone must have settled at its rest offset below the moved root.
        for (int i = 0; i < 3; i++) Assert.InRange(Vector3.Distance(骨骼[i].position, new Vector3(5, 4 - i, 0)), 0f, 0.01f);
        披风.启用拉伸限制 = false;
        根.position = new Vector3(10, 5, 0);
        StandInEngine.Tick();
        // With the limit off, a second 5-unit jump leaves the first bone 4.05 to 4.15 short of its
        // rest spot, so it moved less than one unit in that frame.
        Assert.InRange(Vector3.Distance(骨骼[0].position, new Vector3(10, 4, 0)), 4.05f, 4.15f);
    }

    [Fact]
    public void 旋转动画器_按速度绕轴旋转_停止_改速度方向_重置与设角度()
    {
        新场景();
        var 旋转 = new GameObject("环").AddComponent<旋转动画器dsfgf>();
        StandInEngine.Tick(25);
        // The default settings are expected to turn the object 45 degrees about y in 25 frames.
        Assert.Equal(45f, 旋转.transform.localEulerAngles.y, 2);
        旋转.停止旋转();
        StandInEngine.Tick(10);
        Assert.Equal(45f, 旋转.transform.localEulerAngles.y, 2);
        旋转.开始旋转();
        旋转.设置旋转速度(-180f);
        旋转.设置旋转方向(true);
        StandInEngine.Tick(5);
        // Speed −180 with the direction flag set turns it from 45 back to 27 degrees in 5 frames,
        // a turn of 18 degrees the other way.
        Assert.Equal(27f, 旋转.transform.localEulerAngles.y, 2);
        旋转.重置旋转();
        Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, 旋转.transform.localRotation));
        旋转.设置目标旋转角度(new Vector3(0, 30, 0));
        // 设置目标旋转角度 takes effect at once, without a tick.
        Assert.Equal(30f, 旋转.transform.localEulerAngles.y, 2);
    }

    [Fact]
    public void 天地环_升到目标上方变大_落地生成特效后缩小_再次释放从缓存姿态重来_停止恢复()
    {
        新场景();
        地面();
        Unit 自己 = 生成单位(Team.Red, Vector3.zero);
        生成单位(Team.Blue, new Vector3(10, 0, 0));
        Transform 骨 = 物体("骨", new Vector3(0, 2, 0), 自己.transform);
        // The bone sits at (0, 2, 0) under the unit and the ring at local (0, 1, 0) under the
        // bone. The ring's starting world position is therefore (0, 3, 0), which is the pose
        // checked after the re-release below.
        Transform 天环 = 物体("天环", new Vector3(0, 1, 0), 骨);
        var 砸击 = 骨.gameObject.AddComponent<天地环砸击>();
        砸击.天环 = 天环;
        砸击.天环旋转参考 = 骨;
        砸击.特效预制体 = StandInEngine.MakePrefab(new GameObject("砸击特效"));
        StandInEngine.Tick(2);

        砸击.释放天环();
        StandInEngine.Tick(76);
        // After 76 frames the ring must hang at (10, 16, 0), above the enemy at x = 10, scaled up
        // to 3.
        Assert.InRange(Vector3.Distance(天环.position, new Vector3(10, 16, 0)), 0f, 0.05f);
        Assert.Equal(3f, 天环.localScale.x, 3);
        StandInEngine.Tick(41);
        Assert.Equal(new Vector3(10, 0, 0), 天环.position);
        // The ring lands on the ground at (10, 0, 0) and spawns the effect exactly there. The
        // effect is found through a TeamHolder, which the prefab did not have.
        Assert.Equal(new Vector3(10, 0, 0), Object.FindObjectsOfType<TeamHolder>().Single(h => h.name == "砸击特效(Clone)").transform.position);
        StandInEngine.Tick(20);
        Assert.Equal(0f, 天环.localScale.x);

        砸击.释放天环();
        StandInEngine.Tick(30);
        // Released again, 30 frames into the next cycle the scale is between 1.5 and 3.
        Assert.InRange(天环.localScale.x, 1.5f, 3f);
        砸击.释放天环();
        // A further release mid-cycle must first snap the ring back to its cached start pose:
        // world (0, 3, 0) and a scale of about 1.
        Assert.InRange(Vector3.Distance(天环.position, new Vector3(0, 3, 0)), 0f, 0.05f);
        Assert.InRange(天环.localScale.x, 1f, 1.01f);
        StandInEngine.Tick(30);
        砸击.停止天环技能();
        StandInEngine.Tick(80);
        // Stopping the skill must return the ring under 骨 with its original local position and
        // scale.
        Assert.Same(骨, 天环.parent);
        Assert.Equal(new Vector3(0, 1, 0), 天环.localPosition);
        Assert.Equal(Vector3.one, 天环.localScale);
    }

    [Fact]
    public void 击倒_一帧后失去肌肉控制并受冲量_倒地时再击倒无效_到时站起_中断立即站起()
    {
        新场景();
        Unit 单位 = 生成单位(Team.Red, Vector3.zero, 100f, 模型 => { 模型.AddComponent<单位击倒效果>(); 模型.AddComponent<Balance>(); });
        var 击倒 = 单位.GetComponent<单位击倒效果>();
        StandInEngine.Tick();
        击倒.执行击倒();
        // The knockdown takes effect one frame later; right after the call, muscle control is
        // still 1.
        Assert.Equal(1f, 单位.data.muscleControl);
        StandInEngine.Tick();
        Assert.Equal((0f, new Vector3(0, 5, 10), true), (单位.data.muscleControl, 单位.data.mainRig.velocity, 单位.GetComponent<Balance>().fallen));
        击倒.执行击倒();
        StandInEngine.Tick();
        // A second knockdown while the unit is down adds no new impulse, so the velocity stays (0,
        // 5, 10).
        Assert.Equal(new Vector3(0, 5, 10), 单位.data.mainRig.velocity);
        StandInEngine.Tick(100);
        Assert.Equal((1f, false), (单位.data.muscleControl, 击倒.是否已击倒()));

        击倒.执行击倒();
        StandInEngine.Tick();
        Assert.True(击倒.是否已击倒());
        击倒.中断击倒();
        // Interrupting restores muscle control at once, with no tick needed.
        Assert.Equal((1f, false), (单位.data.muscleControl, 击倒.是否已击倒()));
    }

    [Fact]
    public void 平滑跟随_保持起始偏移并逐帧靠近()
    {
        新场景();
        // The follower starts 2 along +z from the target.
        Transform 目标 = 物体("目标", Vector3.zero), 跟随者 = 物体("跟随者", new Vector3(0, 0, 2));
        var 跟随 = new GameObject("跟随").AddComponent<平滑跟随目标121>();
        跟随.跟随目标 = 目标;
        跟随.需要跟随对象 = 跟随者;
        StandInEngine.Tick();
        目标.position = new Vector3(10, 0, 0);
        目标.rotation = Quaternion.Euler(0, 90, 0);
        StandInEngine.Tick();
        Assert.InRange(跟随者.position.x, 0.5f, 2f);
        StandInEngine.Tick(200);
        // The target turns 90 degrees about y, which rotates the (0, 0, 2) offset to (2, 0, 0), so
        // the follower must end near (12, 0, 0). After one frame it may have covered only part of
        // the way, x between 0.5 and 2.
        Assert.InRange(Vector3.Distance(跟随者.position, new Vector3(12, 0, 0)), 0f, 0.01f);
    }

    [Fact]
    public void 面向敌方骨骼_头颈转向目标且在限制内_停止后恢复()
    {
        新场景();
        Unit 自己 = 生成单位(Team.Red, Vector3.zero);
        Unit 敌人 = 生成单位(Team.Blue, new Vector3(10, 0, 0));
        Transform 颈 = 物体("颈", new Vector3(0, 2, 0), 自己.transform), 头 = 物体("头", new Vector3(0, 0.5f, 0), 颈);
        // The neck's rest local rotation is 30 degrees about z; the limit and the restore below
        // are measured against this rest rotation.
        Quaternion 颈静止 = 颈.localRotation = Quaternion.Euler(0, 0, 30);
        var 面向 = 颈.gameObject.AddComponent<面向敌方骨骼系统>();
        面向.颈部骨骼 = 颈;
        面向.头部骨骼 = 头;
        面向.头部方向定位器 = 物体("定位", Vector3.zero, 头);
        StandInEngine.Tick(200);
        Assert.True(颈.forward.x > 0.3f);
        Quaternion 目标 = Quaternion.LookRotation(敌人.data.mainRig.position - 面向.头部方向定位器.position);
        Assert.Equal(30f, Quaternion.Angle(颈静止, 颈.localRotation), 0);
        // The neck may leave its rest rotation by exactly 30 degrees. Its remaining angle to the
        // target must be the full angle minus those 30, so it turns the most it may toward the
        // target.
        Assert.Equal(Quaternion.Angle(颈静止, 目标) - 30f, Quaternion.Angle(颈.rotation, 目标), 0);
        面向.停止面向目标();
        Assert.Equal(0f, Quaternion.Angle(颈静止, 颈.localRotation));
        // Stopping must restore the neck rest rotation and the head identity at once.
        Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, 头.localRotation));
    }
}

public class 事件与武器测试
{
    [Fact]
    public void 辅助事件触发器_只在启用时传递()
    {
        var 触发器 = new GameObject("触发器").AddComponent<辅助事件触发器>();
        int 次数 = 0;
        (触发器.启用事件 = new UnityEvent()).AddListener(() => 次数++);
        触发器.启动事件();
        触发器.设置启用();
        触发器.启动事件();
        // The first call happens before 设置启用 and must be ignored, so only one call passes.
        Assert.Equal(1, 次数);
    }

    [Fact]
    public void 距离目标事件_按索引比较到目标的距离()
    {
        新场景();
        Unit 自己 = 生成单位(Team.Red, Vector3.zero);
        生成单位(Team.Blue, new Vector3(10, 0, 0));
        var 事件 = 挂<距离目标事件>(自己);
        var 触发 = new List<int>();
        事件.距离事件阈值 = new[] { 5f, 20f };
        事件.距离事件 = new[] { new UnityEvent(), new UnityEvent() };
        事件.距离事件[0].AddListener(() => 触发.Add(0));
        事件.距离事件[1].AddListener(() => 触发.Add(1));
        StandInEngine.Tick(2);
        事件.触发指定索引大于阈值事件(0);
        事件.触发指定索引小于阈值事件(0);
        事件.触发指定索引大于阈值事件(1);
        事件.触发指定索引小于阈值事件(1);
        // The enemy is 10 away. Threshold 5: "greater" fires index 0 and "less" does not.
        // Threshold 20: only "less" fires index 1. The result is [0, 1].
        Assert.Equal(new[] { 0, 1 }, 触发);
    }

    static GameObject 武器(迅速绑定武器.SyncMode 模式, bool 握持点)
    {
        var w = StandInEngine.MakePrefab(new GameObject("武器"));
        w.AddComponent<Weapon>();
        w.AddComponent<Holdable>();
        w.AddComponent<迅速绑定武器>().mode = 模式;
        if (握持点)
        {
            var g = new GameObject("GripPoint").transform;
            g.SetParent(w.transform, false);
            g.localPosition = new Vector3(0, -0.5f, 0);
            // When present, the grip point is offset 0.5 below the weapon origin and turned 90
            // degrees about z, so matching the hand needs both a moved and a rotated weapon.
            g.localRotation = Quaternion.Euler(0, 0, 90);
        }
        return w;
    }

    [Fact]
    public void 迅速绑定武器_握持点或原点放到对应手上_持续同步_抓取后停止_古铜武器只同步一次()
    {
        新场景();
        var 蓝图 = ScriptableObject.CreateInstance<UnitBlueprint>();
        蓝图.UnitBase = StandInEngine.MakePrefab(new GameObject("持武器单位"));
        蓝图.RightWeapon = 武器(迅速绑定武器.SyncMode.Continuous, true);
        蓝图.LeftWeapon = 武器(迅速绑定武器.SyncMode.UntilGrabbed, false);
        Unit 单位 = 蓝图.Spawn(Vector3.zero, Quaternion.identity, Team.Red, 1f).GetComponent<Unit>();
        Transform 右 = 单位.WeaponHandler.rightWeapon.transform, 左 = 单位.WeaponHandler.leftWeapon.transform;
        单位.data.rightHand.position += new Vector3(0, 0, 1);
        单位.data.leftHand.position += new Vector3(0, 0, 1);
        单位.data.rightHand.rotation = Quaternion.Euler(0, 90, 0);
        StandInEngine.Tick(2);
        Assert.InRange(Vector3.Distance(单位.data.rightHand.position, 右.Find("GripPoint").position), 0f, 0.001f);
        Assert.InRange(Quaternion.Angle(单位.data.rightHand.rotation, 右.Find("GripPoint").rotation), 0f, 0.1f);
        // The right weapon's grip point must match the hand's moved position and new rotation. The
        // left weapon has no grip point, so its origin goes to the hand.
        Assert.Equal(单位.data.leftHand.position, 左.position);
        左.GetComponent<Holdable>().held = true;
        单位.data.leftHand.position += new Vector3(0, 0, 1);
        StandInEngine.Tick(2);
        // Once 左 is held, it must stop following its hand.
        Assert.NotEqual(单位.data.leftHand.position, 左.position);

        var 古铜 = youMod_Name.物品添加类.获取工具.获取字典<UnitBlueprint>("m_unitBlueprints")[new DatabaseID(-5, 6586743)];
        Unit 古铜单位 = 古铜.Spawn(new Vector3(20, 0, 0), Quaternion.identity, Team.Red, 1f).GetComponent<Unit>();
        StandInEngine.Tick(2);
        Assert.Equal(古铜单位.data.rightHand.position, 古铜单位.WeaponHandler.rightWeapon.transform.position);
        // The 古铜 blueprint must leave its right weapon at the hand with no 迅速绑定武器 remaining on it.
        Assert.Null(古铜单位.WeaponHandler.rightWeapon.GetComponent<迅速绑定武器>());
    }

    [Fact]
    public void 激光_跳过友军_最多穿透个数_终点为最远保留命中_按间隔生成特效_关闭隐藏()
    {
        新场景();
        Unit 自己 = 生成单位(Team.Red, Vector3.zero);
        生成单位(Team.Red, new Vector3(3, 0, 0));
        // The ally stands at x = 3 and enemies at x = 5, 7 and 9, all in the laser's path from (0,
        // 1, 0) facing +x.
        foreach (float x in new[] { 5f, 7f, 9f }) 生成单位(Team.Blue, new Vector3(x, 0, 0));
        var go = new GameObject("激光");
        go.SetActive(false);
        go.transform.SetParent(自己.transform, false);
        go.transform.localPosition = new Vector3(0, 1, 0);
        go.transform.rotation = Quaternion.Euler(0, 90, 0);
        var 激光 = go.AddComponent<激光攻击脚本>();
        激光.射线检测层 = 1 << UnitBlueprint.UnitLayer;
        激光.最大穿透个数 = 2;
        激光.激光线渲染器 = go.AddComponent<LineRenderer>();
        激光.激光起点 = go.transform;
        激光.激光终点 = new GameObject("终点").transform;
        激光.特效预制体 = StandInEngine.MakePrefab(new GameObject("命中特效"));
        go.SetActive(true);
        StandInEngine.Tick();
        int 特效数() => Object.FindObjectsOfType<Transform>().Count(t => t.name == "命中特效(Clone)");

        激光.启动激光();
        Assert.True(激光.激光线渲染器.enabled);
        Assert.True(new Vector3(0, 1, 0) == 激光.激光线渲染器.GetPosition(0));
        // With 最大穿透个数 2 and the ally skipped, the end point (6.5, 1, 0) lies on the second enemy,
        // at x = 7, not on the third.
        Assert.True(new Vector3(6.5f, 1, 0) == 激光.激光线渲染器.GetPosition(1));
        // One effect is spawned per kept hit, so 2 right away. None are added over the next 5
        // frames, and 2 more after 6 further frames.
        Assert.Equal(2, 特效数());
        StandInEngine.Tick(5);
        Assert.Equal(2, 特效数());
        StandInEngine.Tick(6);
        Assert.Equal(4, 特效数());
        激光.关闭激光();
        Assert.False(激光.激光线渲染器.enabled);
    }

    [Fact]
    public void 延迟间隔事件_延迟后执行_间隔执行设定次数_重启只执行一次_全部停止()
    {
        新场景();
        var 管理 = new GameObject("事件管理").AddComponent<aaa延迟间隔事件管理器>();
        int 延迟 = 0, 间隔 = 0;
        (管理.延迟执行的事件 = new UnityEvent()).AddListener(() => 延迟++);
        (管理.间隔执行的事件 = new UnityEvent()).AddListener(() => 间隔++);
        管理.延迟时间 = 1f;
        管理.间隔时间 = 0.2f;
        管理.执行次数 = 3;
        管理.开始延迟执行();
        管理.开始间隔执行();
        StandInEngine.Tick(30);
        管理.开始延迟执行();
        StandInEngine.Tick(45);
        // Restarting the delay 30 frames in resets it, so nothing fires during the next 45 frames.
        Assert.Equal(0, 延迟);
        StandInEngine.Tick(10);
        // After 10 more frames the delayed event has run exactly once and the interval event has
        // run its 3 times.
        Assert.Equal((1, 3), (延迟, 间隔));
        管理.开始所有执行();
        管理.停止所有执行();
        StandInEngine.Tick(100);
        // Starting everything and stopping it at once must leave both counts unchanged through 100
        // frames.
        Assert.Equal((1, 3), (延迟, 间隔));
    }
}
