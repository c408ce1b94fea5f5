/*
 * Spins its transform around 旋转轴 at 旋转速度 degrees per second each Update while 自动旋转 is on. 本地坐标轴
 * picks local or world space. The signed speed 当前速度 is cached from 旋转速度 and 反转方向 at Start and
 * recomputed by the two setters. Writing those fields directly afterward does not change the spin.
 */
using UnityEngine;

namespace EvreTo.角色类.青铜石像sdajf
{
    public class 旋转动画器dsfgf : MonoBehaviour
    {
        [Header("旋转参数")]
        public Vector3 旋转轴 = new Vector3(0, 1, 0); // 默认绕Y轴旋转
        public float 旋转速度 = 90f; // 度/秒

        [Header("旋转模式")]
        public bool 本地坐标轴 = true; // true: 相对于自身坐标轴；false: 相对于世界坐标轴
        public bool 自动旋转 = true;
        public bool 反转方向 = false;

        [Header("随机起始位置")]
        public bool 随机起始角度 = false;

        private float 当前速度;

        void Start()
        {
            当前速度 = 反转方向 ? -旋转速度 : 旋转速度;

            // 随机起始角度
            if (随机起始角度)
            {
                // Each Euler component is drawn independently from 0 to 360.
                Vector3 随机旋转 = new Vector3(
                    Random.Range(0f, 360f),
                    Random.Range(0f, 360f),
                    Random.Range(0f, 360f)
                );

                if (本地坐标轴)
                    transform.localRotation = Quaternion.Euler(随机旋转);
                else
                    transform.rotation = Quaternion.Euler(随机旋转);
            }
        }

        void Update()
        {
            if (自动旋转)
            {
                执行旋转();
            }
        }

        public void 执行旋转()
        {
            // At 90 degrees per second and 0.02 seconds per frame, this is a 1.8 degree step.
            float 本帧角度 = 当前速度 * Time.deltaTime;

            // 根据坐标轴类型选择旋转方式
            if (本地坐标轴)
            {
                transform.Rotate(旋转轴.normalized * 本帧角度, Space.Self);
            }
            else
            {
                transform.Rotate(旋转轴.normalized * 本帧角度, Space.World);
            }
        }

        // 开始/停止旋转
        public void 开始旋转() => 自动旋转 = true;
        public void 停止旋转() => 自动旋转 = false;
        public void 设置旋转速度(float 速度)
        {
            // Taking the absolute value leaves direction to 反转方向 alone: a call with -30 stores 30.
            旋转速度 = Mathf.Abs(速度);
            当前速度 = 反转方向 ? -旋转速度 : 旋转速度;
        }

        public void 设置旋转方向(bool 反转)
        {
            反转方向 = 反转;
            当前速度 = 反转方向 ? -旋转速度 : 旋转速度;
        }

        public void 设置旋转轴(Vector3 新旋转轴) => 旋转轴 = 新旋转轴.normalized;

        public void 添加临时旋转(float 角度)
        {
            // Scaled by deltaTime, so 角度 acts as degrees per second for one frame; a continuous
            // nudge needs a call every frame.
            float 角度变化 = 角度 * Time.deltaTime;
            transform.Rotate(旋转轴.normalized * 角度变化, 本地坐标轴 ? Space.Self : Space.World);
        }

        public void 重置旋转()
        {
            if (本地坐标轴)
                transform.localRotation = Quaternion.identity;
            else
                transform.rotation = Quaternion.identity;
        }

        public void 设置目标旋转角度(Vector3 角度)
        {
            if (本地坐标轴)
                transform.localEulerAngles = 角度;
            else
                transform.eulerAngles = 角度;
        }
    }
}
