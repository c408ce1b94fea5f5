/*
 * Spawns units from 单位蓝图 at random points in a ring 3 to 生成半径 from this object. Each point is
 * first dropped onto the ground with a downward raycast on layer 9. The team is set in Start, so
 * 生成单位 relies on Start having run.
 */
using Landfall.TABS;
using Landfall.TABS.AI;
using UnityEngine;

namespace EvreTo.角色类.青铜石像23
{
    public class 周围随机位置生成单位 : MonoBehaviour
    {
        public UnitBlueprint 单位蓝图;
        public Team 队伍信息;
        
        public float 生成半径;

        private void Start()
        {
            // 获取队伍信息：优先用Unit组件，否则用TeamHolder，最后默认红队
            Unit weUnit = transform.root.GetComponent<Unit>();
            if (weUnit)
            {
                队伍信息 = weUnit.Team;
            }
            else
            {
                TeamHolder holder = GetComponentInParent<TeamHolder>();
                if (holder != null)
                {
                    队伍信息 = holder.team;
                }
                else
                {
                    队伍信息 = Team.Red;
                }
            }
        }

        // 提供一个生成方法（可在Inspector调用或其它代码中调用）
        public void 生成单位(int 数量)
        {
            for (int i = 0; i < 数量; i++)
            {
                // If the raycast misses, the ring point at this object's own height is used.
                单位蓝图.Spawn(工具类.地面获取位置(工具类.获取圆环随机点位(transform.position, 3, 生成半径), 9), Quaternion.identity, 队伍信息, 1f);
            }
        }
    }
}
