using System;
using System.IO;
using EvreTo.角色类.青铜石像23;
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

    /// <summary>A fresh scene: what earlier tests left is destroyed; kept objects stay.</summary>
    public static void 新场景()
    {
        确保已加载();
        SceneManager.LoadScene("测试场景");
    }
}
