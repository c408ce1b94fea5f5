/*
 * A Harmony prefix on HealthHandler.TakeDamage lets a 单位受伤计算伤害补丁 on the damaged unit's root
 * rewrite the incoming damage. When the result is zero or less, the original call is skipped. The
 * prefix does nothing unless the static switch 开启补丁 is on. That switch is recomputed from a
 * registry of 模组功能识别类 instances and is true only while at least one registered entry is non-null
 * and active in the hierarchy. Entries come and go through 添加实体 and 移除实体, and the registry is
 * emptied on every scene unload and by 手动清空列表.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Landfall.TABS;
using HarmonyLib;

namespace EvreTo.角色类.补丁存储类
{
    #region 伤害计算补丁类
    [HarmonyPatch(typeof(HealthHandler), "TakeDamage")]
    public static class 受到伤害补丁
    {
        [HarmonyPrefix]
        public static bool TakeDamage_fix(
            HealthHandler __instance,
            ref float damage,
            Vector3 direction,
            Unit damager,
            DamageType damageType)
        {
            // Returning true runs the original TakeDamage with the damage untouched.
            if (!补丁是否开启静态类.开启补丁) return true;

            // 获取组件
            单位受伤计算伤害补丁 受伤补丁类 = __instance.transform.root.GetComponent<单位受伤计算伤害补丁>();

            // 计算实际伤害
            if (受伤补丁类 != null)
            {
                // damage is passed by ref, so the original method receives the rewritten value.
                damage = 受伤补丁类.计算伤害(damage, damager, __instance);
            }

            // 优先处理伤害完全抵消的情况
            if (damage <= 0f)
            {
                // False makes Harmony skip the original TakeDamage, so a hit of zero or less never
                // reaches it.
                return false;
            }

            return true;
        }
    }

    public static class 补丁是否开启静态类
    {
        public static bool 开启补丁 = false;

        // 实体列表
        private static List<模组功能识别类> 模组实体列表 = new List<模组功能识别类>();
        /// <summary>
        /// Every registry access and every switch update takes this lock.
        /// </summary>
        private static readonly object _lock = new object();

        // 静态构造函数中添加场景卸载监听
        static 补丁是否开启静态类()
        {
            开启补丁 = false;
            
            // 监听场景卸载
            UnityEngine.SceneManagement.SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        private static void OnSceneUnloaded(UnityEngine.SceneManagement.Scene scene)
        {
            lock (_lock)
            {
                // 场景卸载时清空实体列表
                模组实体列表.Clear();
                开启补丁 = false;
                Debug.Log($"[模组] 场景 {scene.name} 卸载，已清空实体列表");
            }
        }

        // 更新补丁状态
        public static void 更新补丁实体状态()
        {
            lock (_lock)
            {
                // 清理无效实体
                模组实体列表.RemoveAll(item => item == null || !item.gameObject.activeInHierarchy);

                // 更新补丁开关状态
                开启补丁 = 模组实体列表.Count > 0;

                if (开启补丁)
                {
                    Debug.Log($"[模组] 当前有 {模组实体列表.Count} 个实体，补丁已启用");
                }
                else
                {
                    Debug.Log("[模组] 没有有效实体，补丁已禁用");
                }
            }
        }

        // 添加实体并更新状态
        public static void 添加实体(模组功能识别类 识别类)
        {
            if (识别类 == null) return;

            lock (_lock)
            {
                if (!模组实体列表.Contains(识别类))
                {
                    模组实体列表.Add(识别类);
                    // 更新补丁实体状态 takes the same lock again; a C# lock allows re-entry on the same
                    // thread.
                    更新补丁实体状态();
                }
            }
        }

        // 移除实体并更新状态
        public static void 移除实体(模组功能识别类 识别类)
        {
            if (识别类 == null) return;

            lock (_lock)
            {
                if (模组实体列表.Contains(识别类))
                {
                    模组实体列表.Remove(识别类);
                    更新补丁实体状态();
                }
            }
        }

        // 强制清空列表
        public static void 手动清空列表()
        {
            lock (_lock)
            {
                模组实体列表.Clear();
                开启补丁 = false;
                Debug.Log("[模组] 手动清空实体列表");
            }
        }

        // 获取实体数量
        public static int 获取实体数量()
        {
            lock (_lock)
            {
                // 先清理无效的再返回
                更新补丁实体状态();
                // The count reflects the registry after pruning, not the raw list.
                return 模组实体列表.Count;
            }
        }
    }
    #endregion
}
