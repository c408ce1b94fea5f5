/*
 * Reads private dictionaries from the game's content database through reflection. The properties
 * fetch the singleton database and asset loader on every access. 获取字典 returns a named non-public
 * instance field cast to Dictionary<DatabaseID, T>, or null when the field is missing or has
 * another type. 获取原版内容游戏物品 indexes that dictionary directly.
 */
using DM;
using Landfall.TABS;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace youMod_Name.物品添加类
{
    /// <summary>
    /// 快速获取各类游戏工具
    /// </summary>
    public static class 获取工具
    {
        #region 获取内容数据库相关工具
        //内容数据库
        private static LandfallContentDatabase 内容数据库
        {
            get => ContentDatabase.Instance().LandfallContentDatabase;
        }
        //数据库资源加载器
        private static AssetLoader 资源加载器
        {
            get => ContentDatabase.Instance().AssetLoader;
        }
        //非流式资源字典
        internal static Dictionary<DatabaseID, Object> 非流式资源字典
        {
            get
            {
                var field = typeof(AssetLoader)
               .GetField("m_nonStreamableAssets", BindingFlags.NonPublic | BindingFlags.Instance);
                // Returns null if the field is absent or holds a different dictionary type.
                return field?.GetValue(资源加载器) as Dictionary<DatabaseID, Object>;
            }
        }
        public static Dictionary<DatabaseID, T> 获取字典<T>(string 字段名) where T : UnityEngine.Object
        {
            var field = typeof(LandfallContentDatabase).GetField(字段名,
             BindingFlags.NonPublic | BindingFlags.Instance);
            return field?.GetValue(内容数据库) as Dictionary<DatabaseID, T>;
        }
        #endregion

        /// <summary>
        /// 获取原版内容游戏物品，例如 获取原版内容游戏物品("m_abilities", 内容数据库.UnitAbilities.Keys.ElementAt(0));
        /// </summary>
        public static GameObject 获取原版内容游戏物品(string 字典名, DatabaseID id)
        {
            // An unknown id throws KeyNotFoundException, and a null dictionary throws
            // NullReferenceException.
            return 获取字典<GameObject>(字典名)[id];
        }
    }
}
