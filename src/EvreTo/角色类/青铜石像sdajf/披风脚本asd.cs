/*
 * Moves a chain of cape bones every frame using offsets captured at Start. 初始化骨骼关系 keeps the first
 * bone's offset from 根部披风 in private fields, and each later bone's offset from its predecessor in
 * 骨骼组, so 骨骼组[i-1] belongs to bone i. Update walks the bones in list order, so each bone chases
 * the position its predecessor already reached this frame. After that, Update may refresh 世界向上方向
 * from 指定为替换世界空间物体, and the bones use that value on the next frame. 计算旋转 builds a look rotation
 * along the bone-to-parent direction and maps it onto the model's own pointing and up axes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvreTo.角色类.青铜石像sdajf
{
    /// <summary>
    /// Cape chain: each bone is pulled toward its rest offset from the previous bone (the first
    /// bone uses the root), the stretch is capped while 启用拉伸限制 is on, and the bone turns to
    /// face the previous one.
    /// </summary>
    public class 披风脚本asd : MonoBehaviour
    {
        public Transform 根部披风;
        public List<Transform> 披风骨骼组;

        public Transform 指定为替换世界空间物体;

        [Header("间隔距离设置")]
        public float 移动速度 = 9;
        public float 旋转速度 = 9;

        [Header("拉伸限制")]
        public float 最大拉伸距离 = 0.5f;
        public bool 启用拉伸限制 = true;

        [Header("轴向映射")]
        public Vector3 物体指向目标的轴 = Vector3.up;
        public Vector3 物体的上方向轴 = Vector3.forward;

        [Header("世界参考")]
        public Vector3 世界向上方向 = Vector3.up;
        /// <summary>
        /// Together with a false 以上一个物体的局部轴为例 and a set 指定为替换世界空间物体, this makes Update overwrite
        /// 世界向上方向 every frame.
        /// </summary>
        public bool 物体局部指定为准 = true;
        public Vector3 局部世界物体指向 = Vector3.up;
        /// <summary>
        /// When true, 计算旋转 takes its up vector from the predecessor's axis 上一个物体局部世界物体指向 (the
        /// root's for the first bone), and 世界向上方向 is neither used nor refreshed.
        /// </summary>
        public bool 以上一个物体的局部轴为例 = false;
        public Vector3 上一个物体局部世界物体指向 = Vector3.up; // 旋转轴，可为 z 或 y

        private float 第一根骨骼与根骨骼的距离 = 0;
        [System.Serializable]
        public class 记录相对位置类
        {
            public Vector3 相对于上一个骨骼的局部位置;
            public Quaternion 相对于上一个骨骼的局部旋转;
            public float 与上一个骨骼的距离;

            public 记录相对位置类(Vector3 局部偏移, Quaternion 局部旋转, float 距离)
            {
                相对于上一个骨骼的局部位置 = 局部偏移;
                相对于上一个骨骼的局部旋转 = 局部旋转;
                与上一个骨骼的距离 = 距离;
            }
        }
        /// <summary>
        /// Holds one entry fewer than 披风骨骼组 when that list is non-empty, because the first bone is
        /// stored in the fields below.
        /// </summary>
        public List<记录相对位置类> 骨骼组 = new List<记录相对位置类>();

        private Vector3 第一根骨骼相对于根的局部位置;
        private Quaternion 第一根骨骼相对于根的局部旋转;
        void Start()
        {
            初始化骨骼关系();
        }

        void 初始化骨骼关系()
        {
            // Clearing first means re-running this does not append a second set of offsets.
            骨骼组.Clear();
            for (int i = 0; i < 披风骨骼组.Count; i++)
            {
                if (i == 0)
                {
                    第一根骨骼相对于根的局部位置 = 根部披风.InverseTransformPoint(披风骨骼组[i].position);
                    第一根骨骼相对于根的局部旋转 = Quaternion.Inverse(根部披风.rotation) * 披风骨骼组[i].rotation;
                    第一根骨骼与根骨骼的距离 = Vector3.Distance(披风骨骼组[i].position, 根部披风.position);
                }
                else
                {
                    Vector3 局部偏移 = 披风骨骼组[i - 1].InverseTransformPoint(披风骨骼组[i].position);
                    Quaternion 局部旋转 = Quaternion.Inverse(披风骨骼组[i - 1].rotation) * 披风骨骼组[i].rotation;
                    骨骼组.Add(new 记录相对位置类(局部偏移, 局部旋转, Vector3.Distance(披风骨骼组[i].position, 披风骨骼组[i-1].position)));
                }
            }
        }

        void Update()
        {
            处理骨骼();
            // The refresh runs after the bones move, so they always use the previous frame's up
            // direction.
            if (物体局部指定为准 && !以上一个物体的局部轴为例)
            {
                if (指定为替换世界空间物体 != null)
                {
                    // Subtracting the position turns the transformed point back into a direction,
                    // the local vector expressed in world space.
                    Vector3 worldUp = (指定为替换世界空间物体.TransformPoint(局部世界物体指向) - 指定为替换世界空间物体.position).normalized;
                    世界向上方向 = worldUp;
                }
            }
        }

        void 处理骨骼()
        {
            for (int i = 0; i < 披风骨骼组.Count; i++)
            {
                if (i == 0)
                {
                    披风骨骼组[i].position = 计算最大拉伸距离(
                        根部披风.TransformPoint(第一根骨骼相对于根的局部位置),
                        披风骨骼组[i].position
                    );

                    // The direction points from the bone back to the root, so the bone's pointing
                    // axis aims at its parent.
                    Vector3 direction = (根部披风.position - 披风骨骼组[i].position).normalized;
                    披风骨骼组[i].rotation = Quaternion.Lerp(
                        披风骨骼组[i].rotation,
                        计算旋转(direction, 世界向上方向, 物体指向目标的轴, 物体的上方向轴, 根部披风),
                        Time.deltaTime * 旋转速度
                    );
                }
                else
                {
                    // The target is rebuilt from the predecessor's current transform, which
                    // already moved earlier in this loop.
                    披风骨骼组[i].position = 计算最大拉伸距离(
                        披风骨骼组[i - 1].TransformPoint(骨骼组[i - 1].相对于上一个骨骼的局部位置),
                        披风骨骼组[i].position
                    );
                    Vector3 direction = (披风骨骼组[i - 1].position - 披风骨骼组[i].position).normalized;
                    披风骨骼组[i].rotation = Quaternion.Lerp(
                        披风骨骼组[i].rotation,
                        计算旋转(direction, 世界向上方向, 物体指向目标的轴, 物体的上方向轴, 披风骨骼组[i - 1]),
                        Time.deltaTime * 旋转速度
                    );
                }
            }
        }
        private Vector3 计算最大拉伸距离(Vector3 目标位置, Vector3 当前位置)
        {
            // Eases toward the target, then, with 启用拉伸限制 on, clamps the result. With a maximum
            // of 0.5, an eased point 0.8 from the target is pulled back to 0.5 along the same line.
            Vector3 望眼位置 = Vector3.Lerp(当前位置, 目标位置, Time.deltaTime * 移动速度);
            // The offset is measured from the target, so the cap limits how far a bone trails its
            // rest spot, not how far it moves per frame.
            Vector3 偏移向量 = 望眼位置 - 目标位置;
            float 实际距离 = 偏移向量.magnitude;

            if (启用拉伸限制 && 实际距离 > 最大拉伸距离)
            {
                return 目标位置 + (偏移向量 / 实际距离) * 最大拉伸距离;
            }
            return 望眼位置;
        }
        private Quaternion 计算旋转(Vector3 目标方向, Vector3 世界向上, Vector3 物体指向轴, Vector3 物体向上轴, Transform 指定世界之上)
        {
            Vector3 up;

            if (以上一个物体的局部轴为例 && 指定世界之上 != null)
            {
                up = (指定世界之上.TransformPoint(上一个物体局部世界物体指向) - 指定世界之上.position).normalized;

                float absDot1 = Mathf.Abs(Vector3.Dot(up, 目标方向.normalized));
                // If the predecessor's axis is almost parallel to the direction, its right axis is
                // used instead, because a look rotation cannot use an up vector parallel to the
                // forward direction.
                if (absDot1 > 0.9999f)
                {
                    up = 指定世界之上.right;
                }
            }
            else
            {
                up = 世界向上.normalized;
            }
            目标方向 = 目标方向.normalized;
            物体指向轴 = 物体指向轴.normalized;
            物体向上轴 = 物体向上轴.normalized;
            Vector3 safeUp;
            float dotUpAndDirection = Mathf.Abs(Vector3.Dot(目标方向, up));
            // This is the same degenerate case for the chosen up: world right is tried, or world
            // forward if the direction lies along right.
            if (dotUpAndDirection > 0.9999f)
            {
                Vector3 tempUp = Mathf.Abs(Vector3.Dot(目标方向, Vector3.right)) < 0.9999f ? Vector3.right : Vector3.forward;
                Vector3 tempRight = Vector3.Cross(tempUp, 目标方向).normalized;
                safeUp = Vector3.Cross(目标方向, tempRight).normalized;
            }
            else
            {
                // These two cross products keep only the part of up that is perpendicular to the
                // direction.
                Vector3 right = Vector3.Cross(up, 目标方向).normalized;
                safeUp = Vector3.Cross(目标方向, right).normalized;
                if (Vector3.Dot(safeUp, up) < 0f)
                    safeUp = -safeUp;
            }
            Quaternion targetWorldRot = Quaternion.LookRotation(目标方向, safeUp);
            Quaternion modelLocalRot = Quaternion.LookRotation(物体指向轴, 物体向上轴);
            // The composite sends 物体指向目标的轴 to 目标方向 and 物体的上方向轴 to safeUp; with the defaults, the
            // model's local up points at the parent and its local forward follows safeUp.
            return targetWorldRot * Quaternion.Inverse(modelLocalRot);
        }
    }
}
