/*
 * Tests components that spawn objects or set them loose in physics: 刚体散落, 周围凝聚火球, 爆炸并生成火球, 向下生成箭雨
 * and 周围随机位置生成单位. A second class, 朝向与地面测试, checks turning toward an enemy, colour fading, downward
 * ground rays and 工具类.地面获取位置. Prefabs come from StandInEngine.MakePrefab, and spawned objects are
 * counted with Object.FindObjectsOfType after a set number of ticks.
 */
using System.Linq;
using EvreTo.角色类.青铜石像23;
using Landfall.TABS;
using UnityEngine;
using Xunit;
using static 测试宿主;

public class 生成物测试
{
    /// <summary>
    /// Spawned copies of these prefabs carry a "(Clone)" suffix, which later assertions match by
    /// name, for example 特效(Clone).
    /// </summary>
    static GameObject 预制(string 名) => StandInEngine.MakePrefab(new GameObject(名));

    [Fact]
    public void 刚体散落_部件移到根上_加刚体碰撞体与冲量()
    {
        新场景();
        var 根 = new GameObject("根");
        var 部件 = new GameObject("甲片");
        部件.transform.SetParent(根.transform);
        部件.transform.localScale = new Vector3(2, 4, 0.5f);
        部件.AddComponent<Rigidbody>().isKinematic = true;
        var 身体 = new GameObject("身体");
        身体.transform.SetParent(根.transform);
        // The part was first a child of 根 with scale (2, 4, 0.5) and is now moved under 身体.
        // Scattering must therefore lift it out to 根, not just to its current parent.
        部件.transform.SetParent(身体.transform);
        var 散落 = 身体.AddComponent<刚体散落>();
        散落.刚体组 = new[] { 部件.transform };
        散落.执行散落();
        // Called twice, so a second call must not add another collider; Assert.Single below checks
        // this.
        散落.执行散落();
        Assert.Same(根.transform, 部件.transform.parent);
        Rigidbody 刚体 = 部件.GetComponent<Rigidbody>();
        Assert.False(刚体.isKinematic);
        Assert.InRange(刚体.velocity.magnitude, 2f, 12f);
        BoxCollider 碰撞体 = Assert.Single(部件.GetComponentsInChildren<BoxCollider>());
        Assert.Equal("碰撞体", 碰撞体.name);
        // The collider is a child named 碰撞体, and its world scale must be one even though the part
        // is scaled (2, 4, 0.5). That requires a local scale of (0.5, 0.25, 2) under the part.
        Assert.Equal(Vector3.one, 碰撞体.transform.lossyScale);
    }

    [Fact]
    public void 凝聚火球_按间隔在上方生成带队伍的火球_长大后开重力_到上限删最旧()
    {
        新场景();
        var 火球 = 预制("火球");
        火球.AddComponent<Rigidbody>();
        var 中心 = new GameObject("凝聚");
        // The object stays inactive while the team and fields are set, so the spawner starts with
        // them in place.
        中心.SetActive(false);
        中心.AddComponent<TeamHolder>().team = Team.Blue;
        var 凝聚 = 中心.AddComponent<周围凝聚火球>();
        凝聚.火球预制体 = 火球;
        凝聚.最大火球数量 = 5;
        中心.SetActive(true);
        // After 26 frames, three fireballs are expected at height 3, within 5 horizontally of the
        // centre. They must carry team Blue, have a small scale of 0.01 to 0.1, and have gravity
        // off.
        StandInEngine.Tick(26);
        var 第一波 = Object.FindObjectsOfType<火球控制器>();
        Assert.Equal(3, 第一波.Length);
        Assert.All(第一波, f =>
        {
            Assert.Equal(3f, f.transform.position.y, 3);
            Assert.InRange(new Vector3(f.transform.position.x, 0, f.transform.position.z).magnitude, 0f, 5f);
            Assert.Equal(Team.Blue, f.GetComponent<TeamHolder>().team);
            Assert.InRange(f.transform.localScale.x, 0.01f, 0.1f);
            Assert.False(f.GetComponent<Rigidbody>().useGravity);
        });
        StandInEngine.Tick(25);
        // A destroyed Unity object converts to false, so this checks that the oldest fireball was
        // removed when the count reached the cap of 5.
        Assert.False(第一波[0]);
        Assert.Equal(5, Object.FindObjectsOfType<火球控制器>().Length);
        Assert.All(第一波.Skip(1), f => Assert.True(f.GetComponent<Rigidbody>().useGravity));
        // The surviving first-wave fireballs must have gravity on and differing scales, because
        // each grows toward its own random size.
        Assert.True(第一波.Skip(1).Select(f => f.transform.localScale.x).Distinct().Count() > 1);
        StandInEngine.Tick(25);
        Assert.Equal(5, Object.FindObjectsOfType<火球控制器>().Length);

        凝聚.最大火球数量 = 0;
        // Setting the minimum and maximum random scale both to 1.5 removes the randomness, so
        // every fireball spawned after this must settle at exactly 1.5.
        凝聚.最小随机缩放倍率 = 凝聚.最大随机缩放倍率 = 1.5f;
        var 已有 = Object.FindObjectsOfType<火球控制器>();
        StandInEngine.Tick(25);
        var 大火球 = Object.FindObjectsOfType<火球控制器>().Except(已有).ToList();
        StandInEngine.Tick(50);
        Assert.All(大火球, f => Assert.Equal(1.5f, f.transform.localScale.x));
    }

    [Fact]
    public void 爆炸生成火球_向外向上抛出_到时销毁_中心有特效和声音()
    {
        新场景();
        var 物体 = new GameObject("爆炸点");
        物体.SetActive(false);
        // The explosion point is off the origin, so "outward" below is measured from (5, 0, 5).
        物体.transform.position = new Vector3(5, 0, 5);
        var 爆炸 = 物体.AddComponent<爆炸并生成火球>();
        爆炸.生成数量 = 4;
        // Zero scatter makes the throw directions follow from the spawn positions alone.
        爆炸.随机扰动 = 0f;
        爆炸.火球预制体 = 预制("火球");
        爆炸.爆炸特效 = 预制("特效");
        爆炸.爆炸音效 = new AudioClip();
        物体.SetActive(true);
        StandInEngine.Tick();
        // The 火球 prefab has no Rigidbody, yet exactly 生成数量 rigidbodies are expected, so they must
        // come from the spawned fireballs.
        var 火球们 = Object.FindObjectsOfType<Rigidbody>();
        Assert.Equal(4, 火球们.Length);
        Assert.All(火球们, r =>
        {
            Vector3 外 = r.transform.position - 物体.transform.position;
            // Each fireball must rise, and its horizontal velocity must not point back toward the
            // centre: a dot product of at least 0 with its offset from the centre.
            Assert.True(r.velocity.y > 0f && Vector3.Dot(new Vector3(r.velocity.x, 0, r.velocity.z), 外) >= 0f);
        });
        Assert.Equal(物体.transform.position, Object.FindObjectsOfType<Transform>().Single(t => t.name == "特效(Clone)").position);
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.transform.position == 物体.transform.position);
        // After 251 more frames every fireball is expected to be destroyed.
        StandInEngine.Tick(251);
        Assert.All(火球们, r => Assert.False(r));
    }

    [Fact]
    public void 箭雨_每个间隔在上方生成一波朝下的箭_队伍随生成者()
    {
        新场景();
        Unit 射手 = 生成单位(Team.Blue, Vector3.zero);
        var 箭雨 = 挂<向下生成箭雨>(射手);
        箭雨.箭预制体 = 预制("箭");
        // After 26 frames, one wave of 5 arrows is expected at height 15, within 5 horizontally of
        // the archer. The arrows must point almost straight down (forward.y < −0.9) and take the
        // archer's Blue team.
        StandInEngine.Tick(26);
        var 箭 = Object.FindObjectsOfType<TeamHolder>();
        Assert.Equal(5, 箭.Length);
        Assert.All(箭, a =>
        {
            Assert.Equal(15f, a.transform.position.y, 3);
            Assert.InRange(new Vector3(a.transform.position.x, 0, a.transform.position.z).magnitude, 0f, 5f);
            Assert.True(a.transform.forward.y < -0.9f);
            Assert.Equal(Team.Blue, a.team);
        });
        // 25 more frames bring a second wave, for 10 in total.
        StandInEngine.Tick(25);
        Assert.Equal(10, Object.FindObjectsOfType<TeamHolder>().Length);
    }

    [Fact]
    public void 周围生成单位_在地面圆环上生成同队单位()
    {
        新场景();
        地面();
        Unit 召唤者 = 生成单位(Team.Blue, new Vector3(10, 0, 10));
        var 生成 = 挂<周围随机位置生成单位>(召唤者);
        生成.生成半径 = 6f;
        var 蓝图 = ScriptableObject.CreateInstance<UnitBlueprint>();
        蓝图.UnitBase = 预制("小兵");
        生成.单位蓝图 = 蓝图;
        StandInEngine.Tick();
        // Three units must spawn in the summoner's Blue team, standing on the ground at y = 0.
        // Each must be between 3 and 6 from the summoner at (10, 0, 10).
        生成.生成单位(3);
        var 新单位 = Object.FindObjectsOfType<Unit>().Where(u => u.unitBlueprint == 蓝图).ToArray();
        Assert.Equal(3, 新单位.Length);
        Assert.All(新单位, u =>
        {
            Assert.Equal(Team.Blue, u.Team);
            Assert.Equal(0f, u.transform.position.y, 3);
            Assert.InRange(Vector3.Distance(u.transform.position, 召唤者.transform.position), 3f, 6f);
        });
    }
}

public class 朝向与地面测试
{
    [Fact]
    public void 面向敌人_每秒最多转旋转速度度()
    {
        新场景();
        Unit 自己 = 生成单位(Team.Red, Vector3.zero);
        生成单位(Team.Blue, new Vector3(10, 0, 0));
        var 面向 = 挂<简易面向敌人>(自己);
        面向.旋转速度 = 90f;
        StandInEngine.Tick(2);
        // At 90 degrees per second, two frames may turn at most 180 × FrameTime degrees, but more
        // than 0.1. After 60 more frames the unit must face +x, toward the enemy at x = 10.
        Assert.InRange(Vector3.Angle(Vector3.forward, 面向.transform.forward), 0.1f, 90f * 2 * StandInEngine.FrameTime + 0.01f);
        StandInEngine.Tick(60);
        Assert.True(Vector3.Angle(Vector3.right, 面向.transform.forward) < 0.1f);
    }

    [Fact]
    public void 平滑颜色_过渡到目标颜色和自发光_恢复原状()
    {
        新场景();
        var go = new GameObject("身体");
        go.SetActive(false);
        var 材质 = new Material(Shader.Find("Standard"));
        go.AddComponent<Renderer>().sharedMaterials = new[] { 材质 };
        var 变色 = go.AddComponent<平滑颜色改变器>();
        变色.指定渲染器 = new[] { go.GetComponent<Renderer>() };
        go.SetActive(true);
        变色.设置颜色变化程度(1f, 0.5f);
        StandInEngine.Tick(10);
        Material 实例 = go.GetComponent<Renderer>().sharedMaterials[0];
        Color 中途 = 实例.GetColor("_Color");
        // Ten frames in, the green channel must be partway between white and the target 0.15.
        Assert.True(中途.g < 1f && 中途.g > 0.15f);
        StandInEngine.Tick(20);
        Assert.Equal(0.15f, 实例.GetColor("_Color").g, 4);
        Assert.Equal(0.15f, 实例.GetColor("_EmissionColor").g, 4);
        // The original shared material stays white, so the fade works on a separate material
        // instance placed in sharedMaterials.
        Assert.Equal(Color.white, 材质.GetColor("_Color"));
        变色.恢复原状();
        StandInEngine.Tick(55);
        Assert.Equal(Color.white, 实例.GetColor("_Color"));
        // 恢复原状 is expected to fade the colour back to white and the emission to black.
        Assert.Equal(Color.black, 实例.GetColor("_EmissionColor"));
    }

    [Fact]
    public void 射线检测地面_命中报告触地_长度随所选缩放轴()
    {
        新场景();
        地面();
        Unit 单位 = 生成单位(Team.Red, Vector3.zero);
        var 射线 = 挂<向下射线检测地面判断>(单位, new Vector3(0, 3, 0));
        射线.transform.localScale = new Vector3(1, 2, 1);
        射线.地面层级 = 1 << 9;
        // With the 2-unit ray length the next test reads back, the X scale of 1 gives a ray of 2.
        // That ray stops short of the ground 3 below, so the unit is not grounded.
        射线.缩放影响轴 = 向下射线检测地面判断.缩放轴.X;
        StandInEngine.Tick(2);
        Assert.False(单位.data.isGrounded);
        射线.缩放影响轴 = 向下射线检测地面判断.缩放轴.Y;
        StandInEngine.Tick();
        // The Y scale of 2 doubles the ray to 4, which reaches the ground and reports the hit at
        // the origin.
        Assert.True(单位.data.isGrounded);
        Assert.Equal(Vector3.zero, 单位.data.groundPosition);
    }

    [Fact]
    public void 靠近单位自动增量_目标进入攻击范围时换成目标长度_离开后恢复()
    {
        新场景();
        Unit 自己 = 生成单位(Team.Red, Vector3.zero);
        Unit 敌人 = 生成单位(Team.Blue, new Vector3(10, 0, 0));
        var 射线 = 挂<向下射线检测地面判断>(自己);
        var 增量 = 射线.gameObject.AddComponent<靠近单位自动增量>();
        增量.指定数据类 = 射线;
        StandInEngine.Tick(2);
        // With the enemy 10 away the length stays 2. At a distance of 2 the enemy is within attack
        // range and the length becomes 1.3; when the enemy moves back out, the length returns to
        // 2.
        Assert.Equal(2f, 射线.向下发射射线长度);
        敌人.transform.position = new Vector3(2, 0, 0);
        StandInEngine.Tick(2);
        Assert.Equal(1.3f, 射线.向下发射射线长度);
        敌人.transform.position = new Vector3(10, 0, 0);
        StandInEngine.Tick(2);
        Assert.Equal(2f, 射线.向下发射射线长度);
    }

    [Fact]
    public void 地面获取位置_有地面返回命中点_没有返回原点()
    {
        新场景();
        var 点 = new Vector3(3, 2, 4);
        Assert.Equal(点, 工具类.地面获取位置(点, 9));
        地面();
        // With no ground the point comes back unchanged. With ground at y = 0 only its height is
        // replaced.
        Assert.Equal(new Vector3(3, 0, 4), 工具类.地面获取位置(点, 9));
    }
}
