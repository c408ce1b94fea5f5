using System;
using System.IO;
using EvreTo.角色类.青铜石像23;
using Landfall.TABS;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one world per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the game and loads the plug-in once per process, as the example host does, and
/// records what it saw on the way.</summary>
static class 测试宿主
{
    public static bool 服务出现前已完成, 已完成;
    public static string 加载输出;

    static readonly Lazy<bool> 加载 = new Lazy<bool>(() =>
    {
        加载输出 = 捕获(() =>
        {
            示例宿主.启动游戏();
            示例宿主.加载插件();
            StandInEngine.Tick(30);
            服务出现前已完成 = UnityEngine.Object.FindObjectOfType<场景管理器添加隐藏物体>() != null;
            示例宿主.放置服务();
            已完成 = 示例宿主.等待启动完成();
        });
        return true;
    });

    public static void 确保已加载() => _ = 加载.Value;

    /// <summary>What the action wrote to the console (Debug.Log and the BepInEx log).</summary>
    public static string 捕获(Action action)
    {
        TextWriter old = Console.Out;
        var w = new StringWriter();
        Console.SetOut(w);
        try { action(); }
        finally { Console.SetOut(old); }
        return w.ToString();
    }

    /// <summary>A live unit of that team, spawned from a blueprint whose unit base is a plain prefab
    /// (made ready by 配置, as a prefab would carry its parts).</summary>
    public static Unit 生成单位(Team 队伍, Vector3 位置, float 血量 = 100f, Action<GameObject> 配置 = null)
    {
        var 模型 = StandInEngine.MakePrefab(new GameObject("测试单位"));
        配置?.Invoke(模型);
        var 蓝图 = ScriptableObject.CreateInstance<UnitBlueprint>();
        蓝图.UnitBase = 模型;
        蓝图.health = 血量;
        return 蓝图.Spawn(位置, Quaternion.identity, 队伍, 1f).GetComponent<Unit>();
    }

    /// <summary>Ground on layer 9 whose top is at y = 0.</summary>
    public static GameObject 地面()
    {
        var g = new GameObject("地面") { layer = 9 };
        g.transform.position = new Vector3(0, -0.5f, 0);
        g.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
        return g;
    }

    /// <summary>A child of parent with a component.</summary>
    public static T 挂<T>(Component parent, Vector3 局部位置 = default) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = 局部位置;
        return go.AddComponent<T>();
    }

    /// <summary>A fresh scene: what earlier tests left is destroyed; kept objects stay.</summary>
    public static void 新场景()
    {
        确保已加载();
        SceneManager.LoadScene("测试场景");
    }
}
