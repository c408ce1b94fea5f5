/*
 * Deals periodic damage to enemy units inside this object's trigger. Start takes the team from a
 * parent TeamHolder or else from the root Unit, and the team stays Red if neither is found. While
 * a collider on a target layer stays in the trigger and its root Unit is on another team, time
 * builds up for that collider. Each time it reaches 碰撞检测间隔, 伤害 is dealt and the timer restarts.
 * Leaving the trigger drops that collider's timer.
 */
using System.Collections.Generic;
using UnityEngine;
using Landfall.TABS;

namespace EvreTo.角色类.青铜石像23
{
    public class 烫伤脚本23 : MonoBehaviour
    {
        public float 碰撞检测间隔 = 0.2f;

        public float 伤害 = 20;

        private Team 队伍标识 = Team.Red;

        public LayerMask 目标层;
        private int 目标层位掩码;

        /// <summary>
        /// Keyed by collider, so a unit with several colliders inside the trigger keeps several
        /// timers and can be hit through each of them.
        /// </summary>
        private Dictionary<Collider, float> 冷却字典 = new Dictionary<Collider, float>();

        void Start()
        {
            // 方法1：尝试从当前物体查找 TeamHolder
            var teamHolder = GetComponentInParent<TeamHolder>();

            if (teamHolder != null)
            {
                队伍标识 = teamHolder.team;
            }

            // 方法2：从根物体查找 Unit 组件
            if (teamHolder == null)
            {
                var unitInRoot = transform.root.GetComponent<Unit>();
                if (unitInRoot != null)
                {
                    队伍标识 = unitInRoot.Team;
                }
            }
            
            目标层位掩码 = 目标层.value;
        }

        void Update()
        {
        }

        void OnTriggerStay(Collider other)
        {
            // 检查是否是目标层
            if ((目标层位掩码 & (1 << other.gameObject.layer)) == 0)
                return;
            
            // 尝试获取 Unit 组件（可能在根物体上）
            if (!other.transform.root.TryGetComponent<Unit>(out Unit otherUnit))
                return;
            // 检查是否是不同队伍
            if (otherUnit.Team == 队伍标识)
                return;

            // 冷却检查
            if (!冷却字典.ContainsKey(other))
            {
                冷却字典[other] = 0;
            }

            // With interval 0.2, if each call adds 0.02 the tenth call reaches 0.2, deals damage
            // and resets the timer to zero.
            冷却字典[other] += Time.deltaTime;
            if (冷却字典[other] >= 碰撞检测间隔)
            {
                触发烫伤(otherUnit);
                冷却字典[other] = 0;
            }
        }

        void 触发烫伤(Unit 烫伤单位)
        {
            // The damager passed is null, so a 计算伤害 override receives a null 攻击单位 for these hits.
            烫伤单位.data.healthHandler.TakeDamage(伤害, transform.position, null, DamageType.Default);
        }

        void OnTriggerExit(Collider other)
        {
            // 从冷却字典中移除
            if (冷却字典.ContainsKey(other))
            {
                冷却字典.Remove(other);
            }
        }

    }
}
