/*
 * Makes one transform follow another with easing. Start records the follower's pose in the
 * target's local space and reparents the follower to this object's root. Each Update eases the
 * follower toward that recorded offset on the moving target.
 */
using UnityEngine;


namespace EvreTo.角色类.青铜石像sdajf
{
    public class 平滑跟随目标121 : MonoBehaviour
    {
        public Transform 跟随目标;
        public Transform 需要跟随对象;

        public float 跟随速度 = 5f;
        public float 旋转速度 = 5f;

        private Vector3 相对位置;
        private Quaternion 相对旋转;

        void Start()
        {
            if (跟随目标 == null || 需要跟随对象 == null)
            {
                Debug.LogError("平滑跟随目标：跟随目标或需要跟随对象未赋值！");
                return;
            }

            相对位置 = 跟随目标.InverseTransformPoint(需要跟随对象.position);
            相对旋转 = Quaternion.Inverse(跟随目标.rotation) * 需要跟随对象.rotation;

            // 设置父级到当前根，如果不需要父级关系可以删掉这一行
            需要跟随对象.SetParent(transform.root);
        }

        void Update()
        {
            if (跟随目标 == null || 需要跟随对象 == null)
                return;

            Vector3 targetPos = 跟随目标.TransformPoint(相对位置);
            Quaternion targetRot = 跟随目标.rotation * 相对旋转;

            // The blend factor is speed times deltaTime: 5 at 0.02 seconds per frame closes a
            // tenth of the remaining gap each frame.
            需要跟随对象.position = Vector3.Lerp(需要跟随对象.position, targetPos, 跟随速度 * Time.deltaTime);
            需要跟随对象.rotation = Quaternion.Slerp(需要跟随对象.rotation, targetRot, 旋转速度 * Time.deltaTime);
        }
    }
}
