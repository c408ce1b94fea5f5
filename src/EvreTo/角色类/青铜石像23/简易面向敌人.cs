/*
 * Each frame, turns this object toward the current target's main rig at 旋转速度 degrees per second,
 * optionally around the vertical axis only. Vector3.zero from 目标位置 means no target. In that case
 * the object either keeps its rotation or turns toward the last target position seen. Before any
 * target has been seen, it does not turn.
 */
using UnityEngine;
using Landfall.TABS;
using Landfall.TABS.AI;

namespace EvreTo.角色类.青铜石像23
{
    public class 简易面向敌人 : MonoBehaviour
    {
        [Header("旋转设置")]
        [Tooltip("旋转速度（度/秒）")]
        public float 旋转速度 = 360f;
        [Tooltip("是否只在Y轴旋转（适合角色）")]
        public bool 仅水平旋转 = true;
        [Tooltip("是否忽略目标为空时保持不动")]
        public bool 目标为空时保持不动 = true;

        private Unit 这个单位;
        private DataHandler 单位数据;
        /// <summary>
        /// Becomes true at the first non-zero target position and never goes back to false.
        /// </summary>
        private bool 有有效目标 = false;
        private Vector3 上次有效目标位置; // 保存上次的有效目标位置，当目标读不到时使用

        void Start()
        {
            这个单位 = transform.root.GetComponent<Unit>();
            if (这个单位) 单位数据 = 这个单位.data;
        }

        void Update()
        {
            Vector3 getMovePos = 目标位置();
            
            // 如果目标为零，判断是否需要旋转
            if (getMovePos == Vector3.zero)
            {
                if (目标为空时保持不动) return; // 保持当前朝向
                else getMovePos = 上次有效目标位置; // 兜底：使用上一个目标位置
            }
            else
            {
                // 更新上次有效目标位置
                上次有效目标位置 = getMovePos;
                有有效目标 = true;
            }

            // 从未有过有效目标时不旋转
            if (!有有效目标) return;

            // 计算方向并旋转
            Vector3 direction = getMovePos - transform.position;
            
            if (仅水平旋转)
                direction.y = 0;
            
            // Skips a zero direction, which LookRotation cannot use, such as a target straight
            // above when 仅水平旋转 flattens the vector.
            if (direction.sqrMagnitude < 0.0001f) return;
                

            Quaternion targetRot = Quaternion.LookRotation(direction);
            // At 360 degrees per second and 60 frames per second, the rotation moves about 6
            // degrees per frame.
            transform.rotation = Quaternion.RotateTowards(
                transform.rotation,
                targetRot,
                旋转速度 * Time.deltaTime
            );
        }
        Vector3 目标位置()
        {
            if (单位数据 && 单位数据.targetData != null && 单位数据.targetData.mainRig != null)
                return 单位数据.targetData.mainRig.position;

            // Zero is the no-target signal, so a target rig exactly at the world origin is treated
            // as no target.
            return Vector3.zero;
        }

        
    }
}
