/*
 * Lets an animation clip raise UnityEvents that are set up in the Inspector, chosen by index. An
 * animation event calls 激活指定事件 with an int, and that method checks the array, the index range and
 * the slot before invoking the event. The variant with a string and the batch variant both go
 * through that method, so every call gets the same checks and logging.
 */
using UnityEngine;
using UnityEngine.Events;

namespace EvreTo.角色类.动画相关
{
    public class 指定动画事件adsxe : MonoBehaviour
    {
        [Header("动画事件组")]
        [Tooltip("索引0对应事件0，索引1对应事件1，以此类推")]
        public UnityEvent[] 事件组;
        
        [Header("调试选项")]
        [Tooltip("在控制台打印触发信息")]
        public bool 显示调试信息 = true;
        
        // 主要方法：根据索引触发事件
        public void 激活指定事件(int i)
        {
            // 检查事件组是否为空
            if (事件组 == null)
            {
                Debug.LogError($"【动画事件错误】{gameObject.name}：事件组数组为空！", this);
                return;
            }
            
            // 检查索引是否越界
            if (i < 0 || i >= 事件组.Length)
            {
                Debug.LogError($"【动画事件错误】{gameObject.name}：索引 {i} 超出范围（0-{事件组.Length - 1}）！", this);
                return;
            }
            
            // 获取对应事件
            UnityEvent 要触发的事件 = 事件组[i];
            
            // 检查事件是否为空
            if (要触发的事件 == null)
            {
                Debug.LogWarning($"【动画事件警告】{gameObject.name}：索引 {i} 的事件未设置！", this);
                return;
            }
            
            // 触发事件
            要触发的事件.Invoke();
            
            // 调试信息
            if (显示调试信息)
            {
                // GetPersistentEventCount counts only listeners set in the Inspector, not those
                // added from code with AddListener.
                Debug.Log($"【动画事件触发】{gameObject.name}：已触发索引 {i} 的事件，监听器数量：{要触发的事件.GetPersistentEventCount()}", this);
            }
        }
        
        // 动画可能使用的参数版本
        public void 激活指定事件带参数(int i, string 额外信息)
        {
            if (显示调试信息)
            {
                // The extra string is only logged; the event is chosen by the index alone.
                Debug.Log($"【动画事件触发】{gameObject.name}：触发索引 {i}，额外信息：{额外信息}");
            }
            
            激活指定事件(i);
        }
        
        // 如果需要在动画中同时触发多个事件
        public void 批量触发事件(int startIndex, int endIndex)
        {
            // Both ends are inclusive and each index is checked on its own, so 0 to 2 raises three
            // events. An index out of range logs an error and the loop goes on, and a start
            // greater than the end raises nothing.
            for (int i = startIndex; i <= endIndex; i++)
            {
                激活指定事件(i);
            }
        }
        
        // 辅助方法：自动创建事件槽
        private void Reset()
        {
            // 自动创建默认事件槽
            事件组 = new UnityEvent[3]; // 默认创建3个
            // Unity calls Reset when the component is added or reset from the Inspector; it
            // replaces any existing array with three new empty events.
            for (int i = 0; i < 事件组.Length; i++)
            {
                事件组[i] = new UnityEvent();
            }
            
            Debug.Log($"【动画事件工具】已为 {gameObject.name} 创建默认的 {事件组.Length} 个事件槽");
        }
        
        // 检查事件配置
        void OnValidate()
        {
            if (事件组 != null && 显示调试信息)
            {
                for (int i = 0; i < 事件组.Length; i++)
                {
                    if (事件组[i] != null && 事件组[i].GetPersistentEventCount() > 0)
                    {
                    }
                }
            }
        }
    }
}
