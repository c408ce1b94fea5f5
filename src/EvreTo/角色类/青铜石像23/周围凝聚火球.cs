/*
 * Every 凝聚间隔 seconds, spawns a wave of 每次生成数量 fireball copies at random points on a flat disc
 * above this object. Each copy gets a 火球控制器, which grows it from zero to its randomized scale and
 * later turns on gravity. Spawned fireballs are kept in a list, oldest first. Null entries are
 * pruned each frame, and the oldest entries are destroyed before a wave so that the wave fits
 * under 最大火球数量.
 */
using System.Collections.Generic;
using Landfall.TABS;
using UnityEngine;

namespace EvreTo.角色类.青铜石像23
{
    /// <summary>
    /// 周围凝聚火球控制器
    /// </summary>
    public class 周围凝聚火球 : MonoBehaviour
    {
        public float 凝聚间隔 = 0.5f;
        public int 每次生成数量 = 3;
        public float 生成半径 = 5f;            // 圆形范围的半径
        public float 生成高度 = 3f;            // 距离当前物体垂直的高度

        [Header("缩放参数")]
        public float 缩放速度 = 2f;            // 每秒缩放的倍数（大小单位/秒）
        
        [Header("重力参数")]
        public float 重力延迟 = 0.5f;          // 火球生成后等待多少秒才开启重力
        public float 重力大小 = 9.81f;         // 重力加速度（传给火球控制器）
        
        [Header("可选限制")]
        public int 最大火球数量 = 20;          // 避免无限生成，0 表示不限制
        public bool 随机旋转 = true;
        /// <summary>
        /// Used with 最小随机缩放倍率 to pick the factor applied to the prefab's scale, which the
        /// controller then saves as its growth target.
        /// </summary>
        public float 最大随机缩放倍率 = 1.0f;
        public float 最小随机缩放倍率 = 0.2f;
        
        [Header("生成参数")]
        public GameObject 火球预制体;
        private float 当前计时器 = 0f;
        private List<GameObject> 火球列表 = new List<GameObject>();

        void Update()
        {
            当前计时器 += Time.deltaTime;
            if (当前计时器 >= 凝聚间隔)
            {
                // Resetting to zero drops the overshoot. With a 0.5 s interval and 0.03 s frames,
                // a wave fires at 0.51 s and the next count restarts from 0.
                当前计时器 = 0f;
                生成火球();
            }

            // 清理已被销毁的火球引用
            火球列表.RemoveAll(item => item == null);
        }

        /// <summary>
        /// Example: with a cap of 20, a wave of 3 and 18 alive, 18+3 &gt; 20, so one fireball is
        /// destroyed and 17+3 fits.
        /// </summary>
        private void 生成火球()
        {
            // 本波生成后会超过最大数量时销毁最旧的火球，无法销毁则不生成
            while (最大火球数量 > 0 && 火球列表.Count > 0 && 火球列表.Count + 每次生成数量 > 最大火球数量)
            {
                // 销毁最旧的火球（如果还存在）
                if (火球列表[0] != null)
                {
                    Destroy(火球列表[0]);
                    火球列表.RemoveAt(0);
                }
                else
                {
                    // Reached when the oldest entry is already null. No fireballs spawn this wave.
                    return; // 不生成
                }
            }

            for (int i = 0; i < 每次生成数量; i++)
            {
                生成单个火球();
            }
        }

        private void 生成单个火球()
        {
            if (火球预制体 == null)
            {
                Debug.LogWarning("火球预制体未设置！");
                return;
            }

            // 在圆形范围内随机生成位置
            Vector2 随机圆点 = Random.insideUnitCircle * 生成半径;
            // The disc lies in world XZ at a world-up height and ignores this object's rotation.
            Vector3 生成位置 = transform.position + new Vector3(随机圆点.x, 生成高度, 随机圆点.y);

            // 实例化
            GameObject 新火球 = Instantiate(火球预制体, 生成位置, Quaternion.identity);
            TeamHolder.AddTeamHolder(新火球, gameObject);

            // 可选：随机旋转
            if (随机旋转)
            {  
                新火球.transform.rotation = Quaternion.Euler(
                    Random.Range(0f, 360f),
                    Random.Range(0f, 360f),
                    Random.Range(0f, 360f)    
                );
            }

            // 随机初始缩放（让火球大小有差异）
            新火球.transform.localScale *= Random.Range(最小随机缩放倍率, 最大随机缩放倍率);

            // 添加控制器组件
            火球控制器 控制器 = 新火球.AddComponent<火球控制器>();
            // 初始化 must follow AddComponent. Until it runs, the controller's Update does nothing.
            控制器.初始化(缩放速度, 重力延迟, 重力大小);

            火球列表.Add(新火球);
        }

        // 在编辑器中绘制Gizmos以便可视化生成范围
        private void OnDrawGizmosSelected()
        {
            Gizmos.color = new Color(1f, 0.5f, 0f, 0.3f);
            // The wire sphere only marks the radius, because spawn points lie on a flat disc at
            // that height.
            Gizmos.DrawWireSphere(transform.position + Vector3.up * 生成高度, 生成半径);
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(transform.position + Vector3.up * 生成高度, 0.2f);
        }
    }
}
