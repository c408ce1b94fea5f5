/*
 * Base damage hook that the TakeDamage prefix looks up on a unit's root; by default it returns the
 * damage unchanged.
 */
using UnityEngine;
using Landfall.TABS;
using UnityEngine.Events;

namespace EvreTo.角色类.补丁存储类
{
    public class 单位受伤计算伤害补丁 : MonoBehaviour
    {
        public virtual float 计算伤害(float 原始伤害, Unit 攻击单位, HealthHandler 单位健康系统)
        {
            return 原始伤害;
        }
    }
}
