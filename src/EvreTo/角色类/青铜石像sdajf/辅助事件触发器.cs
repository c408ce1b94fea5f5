/*
 * Forwards each 启动事件 call to 启用事件, but only while the gate 是否启用 is on.
 */
using UnityEngine;
using UnityEngine.Events;


namespace EvreTo.角色类.青铜石像sdajf
{
    public class 辅助事件触发器 : MonoBehaviour
    {
        public bool 是否启用 = true;
        public UnityEvent 启用事件;

        public void 启动事件()
        {
            if (是否启用)
            {
                启用事件?.Invoke();
            }
        }

        /// <summary>
        /// A call without an argument turns the gate off.
        /// </summary>
        public void 设置启用(bool 启用 = false) => 是否启用 = 启用;
    }
}
