/*
 * Clones unit blueprints and puts prefabs into content dictionaries, each fetched by field name
 * through 获取工具.获取字典. 注册 reuses the id a prefab already holds in 获取工具.非流式资源字典, so calling 创建物品
 * first keeps both dictionaries on one id. Otherwise 新id draws a fresh one.
 */
using System.Collections.Generic;
using System.Linq;
using Landfall.TABS;
using UnityEngine;

namespace youMod_Name.物品添加类
{
    /// <summary>
    /// 复制单位、注册单位Base/武器/能力到游戏内容数据库
    /// </summary>
    public static class 游戏内容工具
    {
        /// <summary>
        /// 复制原版单位蓝图（不指定原版单位时取数据库中的第一个），设置名字、GUID和图标后存入单位字典
        /// </summary>
        public static UnitBlueprint 复制单位(string 名字, Sprite icon = null, DatabaseID guid = default, DatabaseID? 原版单位 = null)
        {
            var 单位字典 = 获取工具.获取字典<UnitBlueprint>("m_unitBlueprints");
            // With no source id, First takes whichever blueprint the dictionary enumerates first,
            // and an empty dictionary throws there.
            UnitBlueprint 新单位 = Object.Instantiate(原版单位.HasValue ? 单位字典[原版单位.Value] : 单位字典.Values.First());
            新单位.name = 名字;
            新单位.Entity.Name = 名字;
            新单位.Entity.GUID = guid;
            新单位.Entity.SpriteIcon = icon;
            // A guid left at default is (0, 0), so every call that omits it writes to that same
            // key and replaces the previous clone.
            单位字典[guid] = 新单位;
            return 新单位;
        }

        public static GameObject 注册单位Base(GameObject 预制体) => 注册(预制体, "m_unitBases");
        public static GameObject 注册武器(GameObject 预制体) => 注册(预制体, "m_weapons");
        public static GameObject 注册能力(GameObject 预制体) => 注册(预制体, "m_abilities");

        public static Faction 获取原版派系(DatabaseID id) => 获取工具.获取字典<Faction>("m_factions")[id];

        // 使用创建物品时给的id，没有则分配一个未使用的新id
        internal static GameObject 注册(GameObject 预制体, string 字典名)
        {
            var 字典 = 获取工具.获取字典<GameObject>(字典名);
            // The cast to DatabaseID? makes FirstOrDefault give null rather than a default (0, 0)
            // id when no entry holds this prefab, which is what lets ?? fall back to 新id.
            DatabaseID id = 获取工具.非流式资源字典.Where(项 => 项.Value == 预制体)
                .Select(项 => (DatabaseID?)项.Key).FirstOrDefault() ?? 新id(字典);
            字典[id] = 预制体;
            return 预制体;
        }

        internal static DatabaseID 新id<T>(Dictionary<DatabaseID, T> 字典)
        {
            DatabaseID id;
            // Mod id -3 with an ID from 1 upward; the loop redraws until the id is absent from
            // both the given dictionary and the asset dictionary, so a new id collides with
            // neither.
            do id = new DatabaseID(-3, Random.Range(1, int.MaxValue));
            while (字典.ContainsKey(id) || 获取工具.非流式资源字典.ContainsKey(id));
            return id;
        }
    }
}
