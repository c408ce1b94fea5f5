/*
 * A single shared instance renames the prefab and stores it in 获取工具.非流式资源字典 under id, replacing
 * any entry already there, then returns that same prefab.
 */
using Landfall.TABS;
using UnityEngine;

namespace youMod_Name.物品添加类
{
    /// <summary>
    /// 把预制体命名后存入游戏的非流式资源字典
    /// </summary>
    public class 懒得发字典添加物品类
    {
        public static 懒得发字典添加物品类 Instance { get; } = new 懒得发字典添加物品类();

        public GameObject 创建物品(string 名字, GameObject 预制体, DatabaseID id, object ger)
        {
            预制体.name = 名字;
            获取工具.非流式资源字典[id] = 预制体;
            return 预制体;
        }
    }
}
