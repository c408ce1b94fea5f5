/*
 * Grows a fireball from zero to its saved local scale and, after a delay, turns on gravity with a
 * small random sideways push. Nothing happens until 初始化 is called. That call stores the current
 * scale as the target, sets the scale to zero and turns gravity off.
 */
using UnityEngine;

namespace EvreTo.角色类.青铜石像23
{
    /// <summary>
    /// 火球行为控制器
    /// 功能1：生成后大小从0平滑增长
    /// 功能2：生成后等待一定时间（重力延迟）再开启重力
    /// </summary>
    public class 火球控制器 : MonoBehaviour
    {
        private float 当前计时器 = 0f;
        private bool 已开启重力 = false;
        private Rigidbody 刚体;
        private float 缩放速度;
        private float 重力延迟;
        private bool 已初始化 = false;
        private Vector3 初始缩放保存;
        public System.Action 缩放完成回调;  

        /// <summary>
        /// 初始化参数（由父控制器调用）
        /// </summary>
        /// <param name="速度">每秒缩放的倍数（大小单位/秒）</param>
        /// <param name="延迟">开启重力前的等待时间</param>
        /// <param name="重力">重力加速度（未使用，实际由 Rigidbody 管理）</param>
        public void 初始化(float 速度, float 延迟, float 重力)
        {
            缩放速度 = 速度;
            重力延迟 = 延迟;

            // 获取或添加刚体，但先禁用重力
            刚体 = GetComponent<Rigidbody>();
            if (刚体 == null)
            {
                刚体 = gameObject.AddComponent<Rigidbody>();
            }
            刚体.useGravity = false; // 初始禁用重力

            // 保存原始缩放，并将当前缩放设为0
            初始缩放保存 = transform.localScale;
            transform.localScale = Vector3.zero;

            已初始化 = true;
        }

        void Update()
        {
            if (!已初始化) return;

            // ---------- 1. 平滑缩放 ----------
            if (transform.localScale.x < 初始缩放保存.x)
            { 
                float 缩放增加量 = 缩放速度 * Time.deltaTime;
                // Clamping to the saved X means the target is reached exactly. Example: target 0.5
                // at 0.04 per frame takes about 13 frames.
                float 新缩放 = Mathf.Min(transform.localScale.x + 缩放增加量, 初始缩放保存.x);
                // All three axes are set from X, so a non-uniform saved scale ends up uniform at
                // X's value.
                transform.localScale = new Vector3(新缩放, 新缩放, 新缩放);  

                // 达到目标大小（保存的缩放）时调用回调
                if (新缩放 >= 初始缩放保存.x && 缩放完成回调 != null)
                {
                    // This runs only once, because in the next frame the size check above fails.
                    缩放完成回调();
                }
            }

            // ---------- 2. 重力延迟开启 ----------
            if (!已开启重力)
            {
                当前计时器 += Time.deltaTime;
                // The delay counts from the first Update after 初始化, separately from growth. With a
                // delay of 0, gravity starts in that first frame.
                if (当前计时器 >= 重力延迟)
                {
                    开启重力();
                }
            }
        }

        private void 开启重力()
        {
            if (刚体 != null)
            {
                刚体.useGravity = true;
                已开启重力 = true;

                // 开启重力时施加一个随机水平方向的初始冲量
                刚体.AddForce(new Vector3(
                    Random.Range(-1f, 1f),
                    0f,
                    Random.Range(-1f, 1f)
                ) * 0.5f, ForceMode.Impulse);
            }
        }
    }
}
