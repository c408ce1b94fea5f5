/*
 * Tests the threshold damage handling of 受伤事件, with every hit sent through Damagable.TakeDamage.
 * Each hit is expected to stop health at the next value in 临界血量 and fire the event with the same
 * index; the shared 触发 list records which indices fired, in order. 生成 builds a fresh scene for
 * each test and can leave out 模組功能识别类; without it, damage lands in full.
 */
using System.Collections.Generic;
using EvreTo.角色类.补丁存储类;
using Landfall.TABS;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class 伤害测试
{
    /// <summary>
    /// xUnit makes a new class instance for every test, so this list starts empty in each one.
    /// </summary>
    readonly List<int> 触发 = new List<int>();

    /// <summary>A unit of 100 health spawned from a blueprint whose root carries 受伤事件 (80, 50).</summary>
    Unit 生成(bool 带识别类, out 受伤事件 事件)
    {
        测试宿主.新场景();
        Unit 单位 = 测试宿主.生成单位(Team.Red, Vector3.zero, 100f, 模型 =>
        {
            var 预制 = 模型.AddComponent<受伤事件>();
            预制.临界血量 = new[] { 80f, 50f };
            预制.对应索引事件 = new[] { new UnityEvent(), new UnityEvent() };
            预制.对应索引事件[0].AddListener(() => 触发.Add(0));
            预制.对应索引事件[1].AddListener(() => 触发.Add(1));
            if (带识别类) 模型.AddComponent<模组功能识别类>();
        });
        事件 = 单位.GetComponent<受伤事件>();
        StandInEngine.Tick();
        return 单位;
    }

    /// <summary>
    /// Hits go through the Damagable cast of healthHandler, which is the damage path the threshold
    /// logic is expected to intercept.
    /// </summary>
    static void 打(Unit u, float 伤害) => ((Damagable)u.data.healthHandler).TakeDamage(伤害, Vector3.forward, null, DamageType.Default);

    [Fact]
    public void 阈值_停在阈值触发事件_无敌吸收_越过最后阈值后全额()
    {
        Unit u = 生成(true, out _);
        // 100 − 60 would give 40, but the first threshold stops health at 80 and fires index 0. A
        // second hit of 10 straight after still leaves 80.
        打(u, 60f);
        Assert.Equal(80f, u.data.health);
        Assert.Equal(new[] { 0 }, 触发);
        打(u, 10f);
        Assert.Equal(80f, u.data.health);
        StandInEngine.Tick(60);
        // After 60 frames, 40 damage from 80 stops at the next threshold, 50, and fires index 1.
        // Once no threshold remains below, 30 damage lands in full: 50 → 20.
        打(u, 40f);
        Assert.Equal(50f, u.data.health);
        Assert.Equal(new[] { 0, 1 }, 触发);
        StandInEngine.Tick(60);
        打(u, 30f);
        Assert.Equal(20f, u.data.health);
    }

    [Fact]
    public void 无识别类时补丁放过每次伤害()
    {
        Unit u = 生成(false, out _);
        // With no 模组功能识别类 the hit passes through unchanged: 100 → 40, and no event fires.
        打(u, 60f);
        Assert.Equal(40f, u.data.health);
        Assert.Empty(触发);
    }

    [Fact]
    public void 重置事件系统后第一个阈值可再触发()
    {
        Unit u = 生成(true, out 受伤事件 事件);
        打(u, 30f);
        // After a reset and a refill to 100, threshold 80 fires index 0 again. After the second
        // reset health is set to 60, already below 80, so 20 damage stops at 50 and fires only
        // index 1.
        事件.重置事件系统();
        u.data.health = 100f;
        打(u, 30f);
        Assert.Equal(80f, u.data.health);
        Assert.Equal(new[] { 0, 0 }, 触发);
        事件.重置事件系统();
        u.data.health = 60f;
        打(u, 20f);
        Assert.Equal(50f, u.data.health);
        Assert.Equal(new[] { 0, 0, 1 }, 触发);
    }

    [Fact]
    public void 识别类停用时被清出_再启用后补丁重新开启()
    {
        Unit u = 生成(true, out _);
        // The first unit is inactive, so destroying the other carrier is expected to clear the
        // static flag. Reactivating u must turn it back on, which the 60 hit stopping at 80
        // confirms.
        u.gameObject.SetActive(false);
        Unit 另一个 = 测试宿主.生成单位(Team.Blue, Vector3.zero, 100f, 模型 => 模型.AddComponent<模组功能识别类>());
        Object.Destroy(另一个.gameObject);
        Assert.False(补丁是否开启静态类.开启补丁);
        u.gameObject.SetActive(true);
        打(u, 60f);
        Assert.Equal(80f, u.data.health);
    }
}
