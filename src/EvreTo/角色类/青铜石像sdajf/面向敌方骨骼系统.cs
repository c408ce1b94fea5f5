/*
 * A coroutine started in Start turns the head bone toward the main rig of the unit's current
 * target every frame, and optionally the neck bone too. The target is found through the root
 * Unit's DataHandler. The wanted rotation is the locator's look direction, corrected by the
 * locator's initial local rotation. That rotation is clamped to a maximum angle away from each
 * bone's initial local pose, then blended in with Slerp. The head's local Y Euler angle is pinned
 * back to its start value every frame. 停止面向目标 ends the loop and resets both bones.
 */
using System.Collections;
using System.Collections.Generic;
using BepInEx.Logging;
using Landfall.TABS;
using Landfall.TABS.AI;
using UnityEngine;

namespace EvreTo.角色类.青铜石像sdajf
{
    /// <summary>
    /// 敌方面向骨骼系统
    /// 功能：
    /// 1. 头部骨骼持续平滑转向单位当前目标，头部绕自身Y轴的局部角度保持初始值
    /// 2. 头部与颈部的旋转分别受最大角度限制
    /// 3. 可选启用颈部随头部一同转向
    /// </summary>
    public class 面向敌方骨骼系统 : MonoBehaviour
    {
        /// <summary>
        /// The head and neck bones must be assigned before Start. While a target exists, the facing
        /// loop also reads this locator.
        /// </summary>
        public Transform 头部方向定位器;
        public Transform 头部骨骼;
        public Transform 颈部骨骼;

        /// <summary>
        /// Used as the per-frame Slerp factor: 8 × 0.016 s ≈ 0.13, so each frame closes about 13%
        /// of the remaining angle.
        /// </summary>
        public float 面向速度 = 8f;
        public float 颈部旋转限制 = 30f;
        public float 头部旋转限制 = 60f;
        public bool 启用颈部旋转 = true;

        // 内部变量
        private Quaternion 头部骨骼初始局部旋转;
        private Vector3 头部骨骼初始欧拉角;
        private Quaternion 颈部骨骼初始局部旋转;
        private Quaternion 定位器初始局部旋转;
        private Unit 此单位;
        private Coroutine 面向协程;

        private void Start()
        {
            头部骨骼初始局部旋转 = 头部骨骼.localRotation;
            颈部骨骼初始局部旋转 = 颈部骨骼.localRotation;
            头部骨骼初始欧拉角 = 头部骨骼.localEulerAngles;
            if (头部方向定位器 != null)
            {
                定位器初始局部旋转 = 头部方向定位器.localRotation;
            }
            此单位 = transform.root.GetComponent<Unit>();
            // 启动持续面向协程
            面向协程 = StartCoroutine(持续面向目标());
        }

        private void OnDestroy()
        {
            if (面向协程 != null) StopCoroutine(面向协程);
        }

        private IEnumerator 持续面向目标()
        {
            while (true)
            {
                // While the unit has no target or the target has no rig, the bones stay where they
                // are.
                if (单位目标数据 != null && 单位目标数据.mainRig != null)
                {
                    // 计算目标方向（从头部定位器指向目标）
                    Vector3 目标方向 = (单位目标数据.mainRig.position - 头部方向定位器.position).normalized;
                    // 面向目标
                    面向目标方向(目标方向);
                }
                yield return null;
            }
        }

        private void 面向目标方向(Vector3 目标方向)
        {
            // 计算目标世界旋转（定位器想要的方向）
            Quaternion 目标世界旋转 = Quaternion.LookRotation(目标方向);

            // 计算头部骨骼需要达到的世界旋转（相对于当前世界旋转补偿初始偏移）
            Quaternion 目标头部世界旋转 = 目标世界旋转 * Quaternion.Inverse(定位器初始局部旋转);

            // 应用头部旋转限制（限制相对于父级骨架的旋转）
            目标头部世界旋转 = 应用局部旋转限制(头部骨骼, 颈部骨骼, 目标头部世界旋转, 头部旋转限制, 头部骨骼初始局部旋转);

            // 计算颈部目标世界旋转
            Quaternion 目标颈部世界旋转;
            if (启用颈部旋转)
            {
                // 颈部应该额外贡献的旋转
                Quaternion 颈部额外局部 = 目标头部世界旋转 * Quaternion.Inverse(头部骨骼初始局部旋转);
                // 应用颈部旋转限制
                颈部额外局部 = 应用局部旋转限制(颈部骨骼, 颈部骨骼.parent, 颈部额外局部, 颈部旋转限制, 颈部骨骼初始局部旋转);
                目标颈部世界旋转 = 颈部额外局部;
            }
            else
            {
                // When neck turning is off, the neck eases back toward its initial pose under its
                // current parent.
                目标颈部世界旋转 = 颈部骨骼.parent.rotation * 颈部骨骼初始局部旋转;
            }

            // 平滑插值头部世界旋转
            Quaternion 头部新世界旋转 = Quaternion.Slerp(头部骨骼.rotation, 目标头部世界旋转, 面向速度 * Time.deltaTime);
            // 计算头部相对于自身父级的局部旋转
            Quaternion 头部新局部旋转 = Quaternion.Inverse(头部骨骼.parent.rotation) * 头部新世界旋转;
            // 获取当前的Y轴欧拉角
            Vector3 头部欧拉角 = 头部新局部旋转.eulerAngles;
            // 设置Y轴与初始一致
            头部欧拉角.y = 头部骨骼初始欧拉角.y;
            // 应用修改后的旋转（X和Z保持不变，Y固定为初始值）
            Quaternion 修正后的头部局部旋转 = Quaternion.Euler(头部欧拉角);
            // 设置头部骨骼旋转
            头部骨骼.rotation = 头部骨骼.parent.rotation * 修正后的头部局部旋转;
            // 平滑插值颈部世界旋转
            颈部骨骼.rotation = Quaternion.Slerp(颈部骨骼.rotation, 目标颈部世界旋转, 面向速度 * Time.deltaTime);
        }

        /// <summary>
        /// 应用局部旋转限制（相对于父级骨骼的旋转）
        /// </summary>
        /// <param name="当前骨骼">当前控制骨骼</param>
        /// <param name="父级骨骼">父级骨骼（限制作用坐标系）</param>
        /// <param name="目标世界旋转">期望的世界旋转</param>  
        /// <param name="最大角度">最大允许角度</param>
        /// <param name="初始局部旋转">该骨骼的初始局部旋转</param>
        private Quaternion 应用局部旋转限制(Transform 当前骨骼, Transform 父级骨骼, Quaternion 目标世界旋转, float 最大角度, Quaternion 初始局部旋转)
        {
            // A limit of zero or less, or a missing parent, turns clamping off and returns the
            // target unchanged.
            if (最大角度 <= 0 || 父级骨骼 == null) return 目标世界旋转;

            // 计算目标相对于父级的局部旋转
            Quaternion 目标局部旋转 = Quaternion.Inverse(父级骨骼.rotation) * 目标世界旋转;

            // 计算相对于初始局部旋转的偏移
            Quaternion 偏移局部 = Quaternion.Inverse(初始局部旋转) * 目标局部旋转;

            // 计算角度
            float 偏移角度 = Quaternion.Angle(Quaternion.identity, 偏移局部);

            if (偏移角度 > 最大角度)
            {
                // 缩小到最大角度
                float 缩放 = 最大角度 / 偏移角度;
                // Example: a 90° offset with a 60° limit gives a factor of 0.667. Slerp from
                // identity by that factor yields a 60° offset about the same axis.
                Quaternion 缩小偏移 = Quaternion.Slerp(Quaternion.identity, 偏移局部, 缩放);
                Quaternion 限制后局部 = 初始局部旋转 * 缩小偏移;
                // The clamped local rotation is turned back into world space, so callers can use
                // the result the same way as the input.
                return 父级骨骼.rotation * 限制后局部;
            }
            else
            {
                return 目标世界旋转;
            }
        }

        /// <summary>
        /// 启动面向系统（无需启用组件）
        /// </summary>
        public void 开始面向目标()
        {
            // The loop only starts when none is tracked, so repeated calls do not stack loops;
            // Start has already started one.
            if (面向协程 == null)
            {
                面向协程 = StartCoroutine(持续面向目标());
            }
        }

        /// <summary>
        /// 停止面向系统
        /// </summary>
        public void 停止面向目标()
        {
            if (面向协程 != null)
            {
                StopCoroutine(面向协程);
                面向协程 = null;
            }
            // 恢复初始旋转
            头部骨骼.localRotation = 头部骨骼初始局部旋转;
            颈部骨骼.localRotation = 颈部骨骼初始局部旋转;
        }
        /// <summary>
        /// 获取当前头部朝向（世界坐标系方向）
        /// </summary>
        public Vector3 获取头部朝向()
        {
            return 头部方向定位器 != null ? 头部方向定位器.forward : Vector3.forward;
        }

        /// <summary>
        /// 判断是否正在面向目标（角度偏差小于阈值）
        /// </summary>
        public bool 是否面向目标(float 角度阈值 = 15f)
        {
            // Compares the locator's forward, not the head bone's, with the direction to the
            // target. It returns false when there is no target or no rig.
            if (单位目标数据 == null || 单位目标数据.mainRig == null) return false;

            Vector3 目标方向 = (单位目标数据.mainRig.position - 头部方向定位器.position).normalized;
            float 角度差 = Vector3.Angle(头部方向定位器.forward, 目标方向);
            return 角度差 < 角度阈值;
        }

        // 调试绘制：画出朝向射线
        private void OnDrawGizmos()
        {
            if (头部方向定位器 != null)
            {
                Gizmos.color = Color.cyan;
                Gizmos.DrawRay(头部方向定位器.position, 头部方向定位器.forward * 2f);

                if (Application.isPlaying && 单位目标数据 != null && 单位目标数据.mainRig != null)
                {
                    Gizmos.color = Color.red;
                    Vector3 目标方向 = (单位目标数据.mainRig.position - 头部方向定位器.position).normalized;
                    Gizmos.DrawRay(头部方向定位器.position, 目标方向 * 2f);
                }
            }
        }

        /// <summary>
        /// Returns the own unit's data.targetData, the DataHandler whose mainRig is aimed at. It is
        /// null when the unit or its data is missing.
        /// </summary>
        private DataHandler 单位目标数据
        {
            get
            {
                if (此单位 != null && 此单位.data != null)
                    return 此单位.data.targetData;
                return null;
            }
        }
    }
}
