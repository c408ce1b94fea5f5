/*
 * Files a prefab under one of four content kinds. It draws an unused id, stores the prefab under
 * that id in 获取工具.非流式资源字典 through 创建物品, and then 注册 finds that same id there and puts the prefab
 * into the kind's dictionary, whose name comes from 字典名.
 */
using System.Collections.Generic;
using UnityEngine;

namespace youMod_Name.物品添加类
{
    /// <summary>
    /// 自动分配id，创建物品并放入对应种类的字典
    /// </summary>
    public static class 便携添加工具
    {
        public enum 对象类 { 服饰, 抛射物, 技能, 武器 }

        static readonly Dictionary<对象类, string> 字典名 = new Dictionary<对象类, string>
        {
            { 对象类.服饰, "m_characterProps" },
            { 对象类.抛射物, "m_projectiles" },
            { 对象类.技能, "m_abilities" },
            { 对象类.武器, "m_weapons" },
        };

        public static GameObject 注册创建游戏对象自动id分配(GameObject 预制体, 对象类 类)
        {
            string 名 = 字典名[类];
            懒得发字典添加物品类.Instance.创建物品(预制体.name, 预制体, 游戏内容工具.新id(获取工具.获取字典<GameObject>(名)), null);
            return 游戏内容工具.注册(预制体, 名);
        }
    }
}
