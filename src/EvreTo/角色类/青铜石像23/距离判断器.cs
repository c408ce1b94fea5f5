/*
 * Base component that answers range questions about the root Unit: attack and preferred distance,
 * distance to the target, and in-range checks. Start caches the unit, its API and its data, then
 * calls the virtual 开始初始化. Update forwards to the virtual 更新, so subclasses hook in without their
 * own Unity messages.
 */
using UnityEngine;
using Landfall.TABS;
using Landfall.TABS.AI;

namespace EvreTo.角色类.青铜石像23
{
    public class 距离判断器 : MonoBehaviour
    {
        protected Unit 这个单位;
        protected UnitAPI 单位ai;
        protected DataHandler 单位数据;

        void Start()
        {
            这个单位 = transform.root.GetComponent<Unit>();
            if (这个单位 != null)
            {
                单位ai = 这个单位.api;
                单位数据 = 这个单位.data;
            }
            else
            {
                Debug.LogError("未找到Unit组件！");
            }
            // Called even when no Unit was found, so overrides run with null cached fields.
            开始初始化();
        }

        public virtual void 开始初始化()
        {

        }

        protected virtual void 更新() {}

        void Update()
        {
            更新();
        }
        
        public float 获取攻击距离()
        {
            return 这个单位 != null ? 这个单位.m_AttackDistance : 0f;
        }

        public float 获取偏好距离()
        {
            return 这个单位 != null ? 这个单位.m_PreferedDistance : 0f;
        }

        public float 获取与目标距离()
        {
            if (单位数据 == null || 单位数据.targetMainRig == null)
                return float.PositiveInfinity;

            return 单位数据.distanceToTarget; 
        }

        public bool 目标在攻击范围内_用AI标记()
        {
            // Relies on the AI's own in-range flag, which may differ from the plain distance
            // comparison below.
            return 单位数据 != null && 单位数据.inRange;
        }

        public bool 目标在攻击范围内_用距离比较()
        {
            float 距离 = 获取与目标距离();
            // With an attack distance of 3, a target at 2.5 is in range and one at 3.1 is not.
            return float.IsPositiveInfinity(距离) == false && 距离 <= 获取攻击距离();
        }

        public bool 目标在偏好范围内()
        {
            float 距离 = 获取与目标距离();
            return float.IsPositiveInfinity(距离) == false && 距离 <= 获取偏好距离();
        }
    }
}
