/*
 * Splits a unit's health into stages. Each time a hit would carry health from above the next
 * threshold to at or below it, the matching UnityEvent fires, health is pinned to that threshold,
 * the hit is cancelled and a timed invulnerability starts. Start reads the root Unit's data,
 * refills health from the blueprint and checks the arrays. Only after that does 计算伤害 act; it is
 * reached through the HealthHandler.TakeDamage prefix. The threshold index only moves forward
 * until 重置事件系统 sets it back to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Landfall.TABS;
using UnityEngine.Events;

namespace EvreTo.角色类.补丁存储类
{
    public class 受伤事件 : 单位受伤计算伤害补丁
    {
        [Header("血量阈值配置")]
        [Tooltip("血量阈值数组（必须从大到小排列，如：80, 50, 20）")]
        public float[] 临界血量;
        [Tooltip("对应每个阈值触发的事件（长度必须与临界血量一致）")]
        public UnityEvent[] 对应索引事件;
        [Tooltip("无敌时是否显示特效（可选）")]
        public GameObject 无敌特效;

        [Header("无敌设置")]
        [Tooltip("触发事件后的无敌时间")]
        public float 无敌时间 = 1f;

        private DataHandler 单位数据;
        private HealthHandler 单位健康系统;
        /// <summary>
        /// Index of the next threshold to watch; it moves past thresholds that have fired or that
        /// health has already dropped below.
        /// </summary>
        private int 当前事件索引 = 0;
        private bool 是否无敌 = false;
        private bool 已初始化 = false;

        void Start()
        {
            Unit 根物体单位 = transform.root.GetComponent<Unit>();
            if (根物体单位 == null)
            {
                Debug.LogError("[受伤事件] 未找到 Unit 组件！");
                return;
            }
            单位数据 = 根物体单位.data;
            单位健康系统 = 单位数据.healthHandler;
            UnitBlueprint 蓝图 = 根物体单位.unitBlueprint;
            if (蓝图)
            {
                // 初始化血量
                单位数据.maxHealth = 蓝图.health;
                // Health starts full, so every threshold below max health can fire on the way
                // down.
                单位数据.health = 单位数据.maxHealth;
            }

            if (单位数据 == null || 单位健康系统 == null)
            {
                Debug.LogError("[受伤事件] 未找到 DataHandler 或 HealthHandler！");
                return;
            }

            if (!验证配置()) return;

            已初始化 = true;
        }

        private bool 验证配置()
        {
            if (临界血量 == null || 临界血量.Length == 0)
            {
                Debug.LogWarning("[受伤事件] 临界血量数组为空！");
                return false;
            }
            if (对应索引事件 == null || 对应索引事件.Length == 0)
            {
                Debug.LogWarning("[受伤事件] 对应索引事件数组为空！");
                return false;
            }
            if (临界血量.Length != 对应索引事件.Length)
            {
                Debug.LogError($"[受伤事件] 数组长度不匹配！临界血量:{临界血量.Length}，事件:{对应索引事件.Length}");
                return false;
            }

            // Strictly descending order is needed because each hit checks only the threshold at
            // 当前事件索引; 80, 50, 20 passes, while 80, 80, 20 fails at position 0.
            for (int 索引 = 0; 索引 < 临界血量.Length - 1; 索引++)
            {
                if (临界血量[索引] <= 临界血量[索引 + 1])
                {
                    Debug.LogError($"[受伤事件] 临界血量必须从大到小排列！当前位置 {索引}: {临界血量[索引]} <= {临界血量[索引 + 1]}");
                    return false;
                }
            }

            // This only warns; a negative last threshold still passes validation.
            if (临界血量[临界血量.Length - 1] < 0)
            {
                Debug.LogWarning("[受伤事件] 最后一个临界血量小于 0，可能导致无法触发死亡事件");
            }

            return true;
        }

        public override float 计算伤害(float 原始伤害, Unit 攻击单位, HealthHandler 单位健康系统)
        {
            // Until Start completes, or when its configuration is invalid, damage passes through
            // unchanged. During invulnerability every hit is cancelled.
            if (!已初始化) return 原始伤害;
            if (是否无敌)
            {
                return 0;
            }

            // Thresholds that health already sits at or below (reached by another path) are
            // passed over without firing, so the next one below health is checked.
            while (当前事件索引 < 临界血量.Length && 单位数据.health <= 临界血量[当前事件索引]) 当前事件索引++;

            if (当前事件索引 >= 临界血量.Length)
            {
                return 原始伤害;
            }

            // Worked case with thresholds 80, 50, 20: at health 90 a 30-damage hit gives 60 ≤ 80,
            // so event 0 fires and health becomes 80. A later 100-damage hit from 80 checks only
            // 50, fires event 1 and pins health at 50, so one hit fires at most one event.
            float 血量前 = 单位数据.health;
            float 血量后 = 血量前 - 原始伤害;
            float 临界血量值 = 临界血量[当前事件索引];

            if (血量前 > 临界血量值 && 血量后 <= 临界血量值)
            {
                UnityEvent 触发事件 = 对应索引事件[当前事件索引];

                if (触发事件 != null)
                {
                    Debug.Log($"[受伤事件] 触发第 {当前事件索引} 个事件，阈值: {临界血量值}，当前血量: {血量前}，原始伤害: {原始伤害}");
                    触发事件.Invoke();
                }

                // Returning 0 makes the prefix skip TakeDamage, so the health set here is the
                // unit's health after the hit.
                单位数据.health = 临界血量值;
                // While the flag is set, 计算伤害 returns 0 before reaching this line, so this path
                // never starts a second invulnerability coroutine.
                StartCoroutine(无敌时间协程());
                当前事件索引++;
                return 0;
            }

            return 原始伤害;
        }

        private IEnumerator 无敌时间协程()
        {
            是否无敌 = true;
            Debug.Log($"[受伤事件] 进入无敌状态，持续 {无敌时间} 秒");

            if (无敌特效 != null) 无敌特效.SetActive(true);

            yield return new WaitForSeconds(无敌时间);

            if (无敌特效 != null) 无敌特效.SetActive(false);
            是否无敌 = false;
            Debug.Log($"[受伤事件] 无敌状态结束");
        }

        /// <summary>
        /// Health is not restored, so on the next hit the while loop skips every threshold at or
        /// above current health instead of firing it.
        /// </summary>
        public void 重置事件系统()
        {
            当前事件索引 = 0;
            是否无敌 = false;
            StopAllCoroutines();

            if (无敌特效 != null) 无敌特效.SetActive(false);
            Debug.Log("[受伤事件] 事件系统已重置");
        }

        public string 获取状态信息()
        {
            return $"当前索引: {当前事件索引}/{临界血量.Length}, 无敌: {是否无敌}, 当前血量: {(单位数据 != null ? 单位数据.health : 0)}";
        }

    }
}
