/*
 * Switches a downward ground-ray length on 向下射线检测地面判断 between 目标长度, while the AI flags the target
 * as in range, and the length it had at startup otherwise, writing only when the flag changes.
 */
using UnityEngine;
using Landfall.TABS;
using Landfall.TABS.AI;

namespace EvreTo.角色类.青铜石像23
{
    public class 靠近单位自动增量 : 距离判断器
    {
        public 向下射线检测地面判断 指定数据类;
        public float 目标长度 = 1.3f;

        private float 初始长度;
        private bool 上次在范围内 = false;

        public override void 开始初始化 ()
        {
            base.开始初始化();
            if (指定数据类 == null)
            {
                Debug.LogError("指定数据类 未赋值！");
                return;
            } 
            // Captured once at startup; this is the value restored whenever the target leaves
            // range.
            初始长度 = 指定数据类.向下发射射线长度;
        }

        protected override void 更新()
        {
            if (指定数据类 == null) return;

            bool 当前在范围内 = 目标在攻击范围内_用AI标记();

            // Writing only on a change lets other code set the length in between without being
            // overwritten every frame.
            if (当前在范围内 != 上次在范围内)
            {
                指定数据类.向下发射射线长度 = 当前在范围内 ? 目标长度 : 初始长度;
                上次在范围内 = 当前在范围内;
            }
        }
    }
}
