using UnityEngine;

namespace EvreTo.角色类.补丁存储类
{
    /// <summary>
    /// Registers its GameObject with 补丁是否开启静态类 while active, and unregisters it on destroy.
    /// </summary>
    public class 模组功能识别类 : MonoBehaviour
    {
        // 标记是否已将组件添加到实体集合
        private bool _isAdded = false;

        void Start()
        {
            // 检查是否有效且激活
            if (gameObject != null && gameObject.activeInHierarchy)
            {
                // 将组件添加到实体集合
                补丁是否开启静态类.添加实体(this);
                _isAdded = true;
                Debug.Log($"[模组] 实体 {gameObject.name} 已添加识别类");
            }
        }

        void OnDestroy()
        {
            // Only a component that Start or OnEnable registered is removed. Every OnEnable while
            // active registers again, since the list may have purged it while it was inactive.
            if (_isAdded)
            {
                // 从实体集合移除
                补丁是否开启静态类.移除实体(this);
                Debug.Log($"[模组] 实体 {gameObject.name} 已移除识别类");
            }
        }

        void OnDisable()
        {
            // 移除在 OnDestroy 中进行，此处留空
        }

        void OnEnable()
        {
            // 重新启用时重新添加（防止被意外移除）
            if (gameObject != null && gameObject.activeInHierarchy)
            {
                // 重新添加到实体集合
                补丁是否开启静态类.添加实体(this);
                _isAdded = true;
            }
        }
    }
}
