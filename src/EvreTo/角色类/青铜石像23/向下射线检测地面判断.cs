/*
 * Casts a ray along the object's local down axis, every frame or on demand. When it hits a
 * collider on 地面层级, it passes the hit point, normal and rigidbody to the DataHandler through
 * TouchGround. If no DataHandler is assigned, Start takes one from the Unit on the root; if there
 * is still none, no casts happen. The ray length can be multiplied by the object's world scale on
 * a chosen axis.
 */
using Landfall.TABS;
using UnityEngine;

namespace EvreTo.角色类.青铜石像23
{
    public class 向下射线检测地面判断 : MonoBehaviour
    {
        [Header("射线设置")]
        [Tooltip("基础向下射线长度（未缩放前）")]
        public float 向下发射射线长度 = 2f;

        [Tooltip("射线起点相对自身的位置偏移")]
        public Vector3 射线起点偏移 = Vector3.zero;

        [Tooltip("是否每帧都发射射线")]
        public bool 每帧检测 = true;

        [Tooltip("射线长度是否受自身缩放影响")]
        public bool 受缩放影响 = true;

        [Tooltip("缩放影响使用的轴向（一般用 Y）")]
        public 缩放轴 缩放影响轴 = 缩放轴.Y;

        public enum 缩放轴
        {
            X, Y, Z, 最大轴, 平均轴
        }

        [Header("数据引用")]
        public DataHandler 数据引用;
        private Unit 单位缓存;
        /// <summary>
        /// The cast only hits these layers, and it ignores trigger colliders.
        /// </summary>
        [Tooltip("地面层级，只检测这些层")]
        public LayerMask 地面层级;

        [Header("调试")]
        public bool 绘制调试射线 = true;
        public Color 调试颜色_命中 = Color.green;
        public Color 调试颜色_未命中 = Color.red;

        private void Start()
        {
            if (!数据引用)
            {
                单位缓存 = transform.root.GetComponent<Unit>();
                if (单位缓存 != null)
                {
                    数据引用 = 单位缓存.data;
                }
                else
                {
                    Debug.LogWarning($"[{name}] 向上找不到 Unit 组件，无法自动获取 DataHandler。", this);
                }
            }
        }

        private void Update()
        {
            // When this is off, 执行检测 can still be called directly from other code.
            if (!每帧检测) return;
            执行检测();
        }

        public void 执行检测()
        {
            if (数据引用 == null)
                return;

            // 获取实际射线长度（考虑缩放）
            float 实际长度 = 获取实际射线长度();

            // 起点 = 自身坐标 + 偏移（偏移按自身旋转转换到世界空间）
            Vector3 起点 = transform.position + transform.TransformDirection(射线起点偏移);
            // 方向为自身的向下方向
            Vector3 方向 = -transform.up;

            // 执行射线检测
            bool 命中 = Physics.Raycast(起点, 方向, out RaycastHit 命中信息, 实际长度, 地面层级, QueryTriggerInteraction.Ignore);

            // 绘制调试射线
            if (绘制调试射线)
            {
                Debug.DrawRay(起点, 方向 * 实际长度, 命中 ? 调试颜色_命中 : 调试颜色_未命中);
            }

            // 若命中落地则调用
            if (命中)
            {
                // Only a hit leads to a call; a miss does nothing.
                数据引用.TouchGround(命中信息.point, 命中信息.normal, 命中信息.rigidbody);
            }
        }

        private float 获取实际射线长度()
        {
            if (!受缩放影响)
                return 向下发射射线长度;

            Vector3 缩放 = transform.lossyScale;
            float 因子;
            // Absolute values stop a mirrored (negative) scale from producing a negative length.
            // Example: lossyScale (2, 3, 1) with 平均轴 gives a factor of 2, so the default 2 m ray
            // becomes 4 m.
            switch (缩放影响轴)
            {
                case 缩放轴.X: 因子 = Mathf.Abs(缩放.x); break;
                case 缩放轴.Z: 因子 = Mathf.Abs(缩放.z); break;
                case 缩放轴.最大轴: 因子 = Mathf.Max(Mathf.Abs(缩放.x), Mathf.Abs(缩放.y), Mathf.Abs(缩放.z)); break;
                case 缩放轴.平均轴: 因子 = (Mathf.Abs(缩放.x) + Mathf.Abs(缩放.y) + Mathf.Abs(缩放.z)) / 3f; break;
                default: 因子 = Mathf.Abs(缩放.y); break;
            }

            return 向下发射射线长度 * 因子;
        }

        // 在编辑器中限制范围
        private void OnValidate()
        {
            // This keeps a negative inspector value from becoming a negative ray length.
            if (向下发射射线长度 < 0f) 向下发射射线长度 = 0f;
        }
    }
}
