using System.Linq;
using HarmonyLib;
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
        Assert.False(测试宿主.服务出现前已完成);
        Assert.True(测试宿主.已完成);
    }
}
