using UnityEngine;

namespace EvreTo.角色类.青铜石像23
{
    /// <summary>
    /// 通用工具方法集合（仅包含静态方法，无需挂载到物体上）
    /// </summary>
    public static class 工具类
    {
        /// <summary>
        /// 获取当前 Transform 圆形范围内（地面水平面）的随机坐标
        /// </summary>
        /// <param name="center">圆心位置（世界空间）</param>
        /// <param name="radius">半径</param>
        /// <returns>地面上的随机点（与圆心同 Y 轴）</returns>
        public static Vector3 获取周围地面点位(Vector3 center, float radius)
        {
            // 在单位圆内随机得到二维点
            Vector2 randomCircle = Random.insideUnitCircle * radius;
            // 水平方向映射到 X、Z，Y 保持圆心高度
            return new Vector3(center.x + randomCircle.x, center.y, center.z + randomCircle.y);
        }

        /// <summary>
        /// 从 origin 上方 10 米处向下发射射线，检测指定层，返回第一个命中点
        /// </summary>
        /// <param name="origin">起点（通常是 获取周围地面点位 获得的点）</param>
        /// <param name="groundLayer">要检测的层（如 LayerMask.NameToLayer("Ground")）</param>
        /// <returns>命中的地面坐标；未命中则返回 origin（高度不变）</returns>
        public static Vector3 地面获取位置(Vector3 origin, int groundLayer)
        {
            // The ray starts 10 m above and runs 100 m. It finds ground from 10 m above the origin
            // down to 90 m below it.
            Vector3 rayStart = origin + Vector3.up * 10f;   // 向上移动 10 米，避免起始点就在地面下
            RaycastHit hit;
            // groundLayer is a layer index shifted into a mask, so passing a mask value here gives
            // the wrong layer.
            if (Physics.Raycast(rayStart, Vector3.down, out hit, 100f, 1 << groundLayer))
            {
                return hit.point;
            }
            // On a miss, the unchanged input point is returned.
            return origin;
        }

        /// <summary>
        /// 获取朝下且带随机偏移的旋转
        /// </summary>
        /// <param name="maxRandomAngle">最大随机角度（各轴偏移范围，单位：度）</param>
        /// <returns>带随机偏移的朝下旋转</returns>
        public static Quaternion 获取朝下随机旋转(float maxRandomAngle)
        {
            // 基础朝下旋转：向前方为朝下
            Quaternion downRotation = Quaternion.LookRotation(Vector3.down, Vector3.forward);

            // 在三个轴上添加随机偏移
            float randomX = Random.Range(-maxRandomAngle, maxRandomAngle);
            float randomZ = Random.Range(-maxRandomAngle, maxRandomAngle);
            float randomY = Random.Range(-maxRandomAngle, maxRandomAngle);
            // 创建随机偏移旋转
            Quaternion randomOffset = Quaternion.Euler(randomZ, randomX, randomY);

            // 组合：先朝下，再加随机偏移
            return downRotation * randomOffset;
        }

        /// <summary>
        /// 获取圆形高空随机位置（对应箭雨的 XZ 平面）
        /// </summary>
        /// <param name="center">圆心（通常是物体当前位置）</param>
        /// <param name="height">箭生成的高度（Y 轴偏移）</param>
        /// <param name="radius">圆形范围半径</param>
        /// <returns>高空随机坐标</returns>
        public static Vector3 获取高空随机点位(Vector3 center, float height, float radius)
        {
            // Uniform over the disk at the given height.
            Vector2 randomCircle = Random.insideUnitCircle * radius;
            return new Vector3(
                center.x + randomCircle.x,
                center.y + height,
                center.z + randomCircle.y
            );
        }
        
        /// <summary>
        /// 圆环（非均匀）随机生成
        /// </summary>
        /// <param name="center">圆心（世界坐标）</param>
        /// <param name="minRadius">最小半径</param>
        /// <param name="maxRadius">最大半径</param>
        /// <returns>圆环上的随机点</returns>
        public static Vector3 获取圆环随机点位(Vector3 center, float minRadius, float maxRadius)
        {
            // 随机角度
            float angle = Random.Range(0f, Mathf.PI * 2f);
            // 随机半径（在圆环宽度内）
            float radius = Random.Range(minRadius, maxRadius);
            // 水平位置（XZ平面）
            float x = center.x + Mathf.Cos(angle) * radius;
            float z = center.z + Mathf.Sin(angle) * radius;
            // 高度保持圆心Y值（若圆心是地面就无问题）
            return new Vector3(x, center.y, z);
        }
    }
}
