/*
 * Detaches each part in 刚体组 from its parent, makes it a moving Rigidbody with a BoxCollider, and
 * pushes it with a random impulse and spin. Nothing runs on its own: 执行散落 must be called, and each
 * call goes through the whole array again.
 */
using Landfall.TABS;
using UnityEngine;

namespace EvreTo.角色类.青铜石像23
{
    /// <summary>
    /// 刚体散落组件：将挂载的刚体组解除父子关系构造成散落的刚体，并添加立方体碰撞体。
    /// 可通过 执行散落() 方法手动触发。
    /// </summary>
    public class 刚体散落 : MonoBehaviour
    {
        /// <summary>
        /// Null entries are skipped. Parts are re-parented to transform.root, so they still sit
        /// under the same root object after scattering.
        /// </summary>
        [Header("刚体组")]
        [Tooltip("需要散落的刚体子物体数组")]
        public Transform[] 刚体组;

        [Header("散落参数")]
        [Tooltip("冲击力大小范围")]
        public Vector2 冲击力范围 = new Vector2(2f, 6f);
        [Tooltip("随机旋转扭矩大小")]
        public float 扭矩大小 = 3f;
        [Tooltip("向上方向的额外加成")]
        public float 向上加成 = 1.5f;

        /// <summary>
        /// 手动执行散落：解除父子关系、添加刚体和碰撞体、施加随机冲击力
        /// </summary>
        public void 执行散落()
        {
            if (刚体组 == null || 刚体组.Length == 0)
            {
                Debug.LogWarning("刚体组为空，无法执行散落。");
                return;
            }

            foreach (Transform part in 刚体组)
            {   
                if (part == null) continue;
                // SetParent keeps world position by default, so each part starts flying from where
                // it stood.
                part.SetParent(transform.root);

                // 添加或获取刚体组件
                Rigidbody rb = part.GetComponent<Rigidbody>();
                if (rb == null)
                    rb = part.gameObject.AddComponent<Rigidbody>();
                // An existing Rigidbody may be kinematic, and a kinematic body would not respond
                // to the impulse below.
                rb.isKinematic = false;
                
                // 添加立方体碰撞体
                添加立方体碰撞体(part);

                // 施加随机冲击力
                施加随机冲击力(rb);
            }
        }

        private void 添加立方体碰撞体(Transform 目标)
        {
            // This name check means a repeat call adds no second collider object to a part.
            if (目标.Find("碰撞体") != null) return;
            GameObject obj = new GameObject("碰撞体");
            obj.AddComponent<BoxCollider>();
            obj.transform.SetParent(目标, false);

            // 设置位置、旋转与父级一致（缩放将在后续设置为1）
            obj.transform.position = 目标.position;
            obj.transform.rotation = 目标.rotation;

            // 重新计算缩放使得世界缩放=1
            设置世界缩放为一(obj.transform);

            if (obj.GetComponent<BoxCollider>() == null)
            {
                obj.AddComponent<BoxCollider>();
            }
        }

        /// <summary>
        /// Example: a parent lossyScale of (2, 0.5, 0) gives localScale (0.5, 2, 1). A zero axis is
        /// left at 1 so there is no division by zero.
        /// </summary>
        private void 设置世界缩放为一(Transform t)
        {
            // 世界缩放 = parent.lossyScale * localScale
            Vector3 parentLossy = t.parent != null ? t.parent.lossyScale : Vector3.one;
            t.localScale = new Vector3(
                parentLossy.x != 0 ? 1f / parentLossy.x : 1f,
                parentLossy.y != 0 ? 1f / parentLossy.y : 1f,
                parentLossy.z != 0 ? 1f / parentLossy.z : 1f
            );
        }

        /// <summary>
        /// Before normalizing, the Y part is at least 0.5 plus 向上加成 × 0.1 (0.15 by default), so
        /// every push has an upward component.
        /// </summary>
        private void 施加随机冲击力(Rigidbody rb)
        {
            // 随机方向
            Vector3 方向 = new Vector3(
                Random.Range(-1f, 1f),
                Random.Range(0.5f, 1f) + 向上加成 * 0.1f,
                Random.Range(-1f, 1f)
            ).normalized;

            // x is the lower bound and y the upper bound, so the default gives an impulse of 2 to
            // 6.
            float 力量 = Random.Range(冲击力范围.x, 冲击力范围.y);
            Vector3 冲击力 = 方向 * 力量;

            rb.AddForce(冲击力, ForceMode.Impulse);

            // 随机扭矩
            Vector3 扭矩方向 = new Vector3(
                Random.Range(-1f, 1f),
                Random.Range(-1f, 1f),
                Random.Range(-1f, 1f)
            ) * 扭矩大小;
            rb.AddTorque(扭矩方向, ForceMode.Impulse);
        }
    }
}
