/*
 * Knocks a Landfall TABS unit into ragdoll for a set time and then stands it back up. A knockdown
 * request waits one frame in a coroutine, and further requests are ignored while it waits. The
 * coroutine then turns off ragdoll and muscle control on the unit's DataHandler, adds an
 * upward-plus-knockback impulse to the main rigidbody and calls Balance.Fall. Update counts 计时器 up
 * while 已击倒 is set and restores control once it reaches 击倒时间. References come from 初始化组件 at Start
 * and are fetched again whenever the data or main rigidbody is missing.
 */
using UnityEngine;
using System.Collections;
using Landfall.TABS;


namespace EvreTo.角色类.青铜石像sdajf
{
    public class 单位击倒效果 : MonoBehaviour
    {
        [Header("组件引用")]
        public DataHandler 单位数据;
        /// <summary>
        /// Always replaced with GetComponent&lt;Balance&gt;() in 初始化组件, so only a Balance on this
        /// same GameObject is used.
        /// </summary>
        public Balance 单位平衡系统;
        public Rigidbody 主刚体;


        [Header("击倒参数")]
        public float 击倒时间 = 2f;
        public float 击飞力度 = 5f;
        public float 击退力度 = 10f;


        /// <summary>
        /// Seconds spent knocked down; it advances only while 已击倒 is true.
        /// </summary>
        private float 计时器 = 0f;

        private bool 已击倒 = false;

        private Vector3 击退方向 = Vector3.zero;

        /// <summary>
        /// True from the start of the deferral coroutine until it ends or 中断击倒 cancels it; it
        /// blocks new requests and pauses Update.
        /// </summary>
        private bool 是否正在等待击倒 = false;
        private Coroutine 延迟击倒协程 = null;

        void Start()
        {
            初始化组件();
        }

        void 初始化组件()
        {
            // 如果数据没有，尝试获取其他组件
            // 先尝试从父对象的Unit组件获取
            Unit unit = transform.root.GetComponent<Unit>();
            if (unit != null)
            {
                单位数据 = unit.data;
            }

            // 如果还没有，再尝试自身
            if (单位数据 == null)
            {
                单位数据 = GetComponent<DataHandler>();
            }

            // 获取平衡系统
            单位平衡系统 = GetComponent<Balance>();

            // 获取主刚体
            if (单位数据 != null)
            {
                主刚体 = 单位数据.mainRig;
            }
        }

        void Update()
        {
            if (是否正在等待击倒) return;
            // While the unit is dead the timer freezes, so a dead unit is never stood back up
            // here.
            if (!单位数据 || 单位数据.Dead) return;
            // 检查击倒计时
            if (已击倒)
            {
                计时器 += Time.deltaTime;

                // 击倒结束
                if (计时器 >= 击倒时间)
                {
                    // With 击倒时间 = 2, standing resumes on the first frame where the summed
                    // deltaTime reaches 2 seconds.
                    恢复站立();
                }
            }
        }


        // 执行击倒（默认方向与力度）
        public void 执行击倒()
        {
            执行击倒带参数();
        }

        // 直接执行击倒逻辑（内部使用）
        public void 执行击倒带参数(Vector3? 攻击方向 = null, float? 自定义力度 = null)
        {
            // Requests during the wait or during a knockdown are dropped, not stacked.
            if (是否正在等待击倒 || 已击倒) return;
            // 如果单位数据或刚体丢失，重新获取
            if (单位数据 == null || 主刚体 == null)
            {
                初始化组件();
            }
            // Without arguments the push goes along world forward with 击退力度.
            击退方向 = 攻击方向 ?? Vector3.forward;
            float 力度 = 自定义力度 ?? 击退力度;
            // 停止之前的延迟协程
            if (延迟击倒协程 != null)
            {
                StopCoroutine(延迟击倒协程);
                延迟击倒协程 = null;
            }
            // StartCoroutine runs the body up to its first yield at once, so the wait flag is
            // already set when this returns and a second call in the same frame is rejected.
            延迟击倒协程 = StartCoroutine(延迟执行击倒(力度));
        }

        IEnumerator 延迟执行击倒(float 力度)
        {
            是否正在等待击倒 = true;
            yield return null;
            // 重新确保组件存在
            if (单位数据 == null || 主刚体 == null)
            {
                初始化组件();
                // If lookup still fails, both flags are cleared so a later request can try again.
                if (单位数据 == null || 主刚体 == null)
                {
                    Debug.LogWarning("单位数据或主刚体为空，无法执行击倒");
                    是否正在等待击倒 = false;
                    延迟击倒协程 = null;
                    yield break;
                }
            }
            执行击倒内部(力度);
            是否正在等待击倒 = false;
            延迟击倒协程 = null;
        }

        void 执行击倒内部(float 力度)
        {
            if (单位数据 == null || 单位数据.Dead || 已击倒) return;
            // 设置坠落时间（实际倒地时间）
            单位数据.fallTime = 击倒时间;

            // 禁用肌肉动画控制
            单位数据.ragdollControl = 0f;
            单位数据.muscleControl = 0f;

            // 设置坠落保护时间（防止立即恢复）
            单位数据.cantFallForSeconds = 0.3f;

            // 设置免疫时间（防止被马上打回）
            单位数据.immunityForSeconds = -1f; // 短暂免疫

            // 对主刚体施加击飞力
            if (主刚体 != null)
            {
                // With the defaults the impulse is (0, 5, 10) for a forward push; the resulting
                // velocity change is that impulse divided by the rigidbody's mass.
                Vector3 总方向 = Vector3.up * 击飞力度 + 击退方向 * 力度;
                主刚体.AddForce(总方向, ForceMode.Impulse);
            }

            // 确保单位不在地面上
            单位数据.isGrounded = false;

            // 重置到空中状态
            单位数据.sinceGrounded = 0f;

            // 如果有平衡系统，触发下落
            if (单位平衡系统 != null)
            {
                单位平衡系统.Fall();
            }

            已击倒 = true;
            // Resetting here starts Update's count at zero for this knockdown.
            计时器 = 0f;

            Debug.Log($"单位已击倒，持续 {击倒时间} 秒");
        }


        private void 恢复站立()
        {
            // On a dead unit this returns before clearing 已击倒, so the flag stays set.
            if (单位数据 == null || 单位数据.Dead) return;

            // 恢复肌肉动画控制
            单位数据.fallTime = -0.1f;
            单位数据.ragdollControl = 1f;
            单位数据.muscleControl = 1f;

            // 清除坠落保护
            单位数据.cantFallForSeconds = 0f;

            // 恢复正常免疫时间（如果需要可以调整）
            单位数据.immunityForSeconds = 0.5f;

            已击倒 = false;
            计时器 = 0f;

            Debug.Log("单位已恢复站立");
        }

        // 强制恢复（用于其他效果如药水立即恢复）
        public void 中断击倒()
        {
            // Only this path clears the wait flag outside the coroutine, which cancels a request
            // that has not landed yet.
            if (延迟击倒协程 != null)
            {
                StopCoroutine(延迟击倒协程);
                延迟击倒协程 = null;
                是否正在等待击倒 = false;
            }
            if (已击倒)
            {
                恢复站立();
            }
        }

        // 外部调整击倒时间
        public void 设置击倒时间(float 时间)
        {
            击倒时间 = 时间;
            // Resetting the timer makes a running knockdown count the new length from this moment.
            计时器 = 0f; // 重置计时器
        }

        // 检查是否已击倒（供其他脚本调用）
        public bool 是否已击倒()
        {
            return 已击倒;
        }

        public bool 是否正在等待执行()
        {
            return 是否正在等待击倒;
        }
    }
}
