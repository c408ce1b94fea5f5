/*
 * Every 生成间隔 seconds, spawns 单次生成数量 arrow prefabs at random points on a disc 生成高度 above this
 * object. Each arrow is tilted randomly away from straight down and given this object's team
 * through TeamHolder. No spawning happens while no prefab is assigned.
 */
using Landfall.TABS;
using UnityEngine;

namespace EvreTo.角色类.青铜石像23
{
    /// <summary>
    /// 在上方生成箭雨的主控组件
    /// </summary>
    public class 向下生成箭雨 : MonoBehaviour
    {
        [Header("生成参数")]
        [Tooltip("生成高度（以当前物体为中心向上偏移）")]
        public float 生成高度 = 15f;
        [Tooltip("圆形范围半径")]
        public float 生成半径 = 5f;
        [Tooltip("生成间隔（秒）")]
        public float 生成间隔 = 0.5f;
        [Tooltip("单次生成数量")]
        public int 单次生成数量 = 5;
        [Tooltip("最大随机旋转角度")]
        public float 最大随机旋转角度 = 15f;

        [Header("箭预制体")]
        public GameObject 箭预制体;

        private float 计时器 = 0f;

        // 若在物体被激活时需要重置计时器
        private void OnEnable()
        {
            计时器 = 0f;
        }

        private void Update()
        {
            if (箭预制体 == null) return;

            计时器 += Time.deltaTime;
            if (计时器 >= 生成间隔)
            {
                // The timer resets to zero instead of subtracting the interval, so the overflow is
                // dropped. At low frame rates, waves therefore come a little less often than the
                // interval.
                计时器 = 0f;
                生成一波箭雨();
            }
        }

        private void 生成一波箭雨()
        {
            for (int i = 0; i < 单次生成数量; i++)
            {
                Vector3 位置 = 工具类.获取高空随机点位(transform.position, 生成高度, 生成半径);
                Quaternion 旋转 = 工具类.获取朝下随机旋转(最大随机旋转角度);
                // 绑定随机位置与角度，实例化
                GameObject arrow = Instantiate(箭预制体, 位置, 旋转);
                TeamHolder.AddTeamHolder(arrow, gameObject);
            }
        }

        private void OnDrawGizmosSelected()
        {
            // 绘制生成圆形范围（在生成高度水平面上）
            Gizmos.color = new Color(1f, 0f, 0f, 0.3f);
            Vector3 中心 = transform.position + Vector3.up * 生成高度;
            // The sphere only marks the radius; the spawn points lie on the flat plane at that
            // height.
            Gizmos.DrawWireSphere(中心, 生成半径);
        }
    }
}
