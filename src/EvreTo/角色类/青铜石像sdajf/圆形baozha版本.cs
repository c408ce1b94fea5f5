/*
 * Each time the detection base reports a hit, this deals 伤害 to the affected unit and pushes all of
 * its rigidbodies away from this object. The push uses a normalized direction, so its strength
 * does not depend on distance. When no summoner is passed, the Unit on the root TeamHolder gets
 * the credit.
 */
using Landfall.TABS;
using UnityEngine;

namespace EvreTo.角色类.青铜石像sdajf
{
	public class 圆形baozha版本 : 碰撞检测获取单位基类
    {
		public override void 完成单次检测(UnitEffectBase 效果实例, Unit 召唤者, Unit 受影响者, GameObject 召唤物体)
		{
			base.完成单次检测(效果实例, 召唤者, 受影响者, 召唤物体);
            
			if (受影响者)
			{
				if (召唤者 == null)
				{
					TeamHolder 根物体队伍 = transform.root.GetComponent<TeamHolder>();
					if (根物体队伍 != null)
					{
						召唤者 = 根物体队伍.GetComponent<Unit>();
					}
				}
				受影响者.data.healthHandler.TakeDamage(伤害, transform.position, 召唤者, DamageType.Default);
				Rigidbody[] allRigs = 受影响者.data.allRigs.AllRigs;
				for (int i = 0; i < allRigs.Length; i++)
				{
					allRigs[i].AddForce((受影响者.data.mainRig.position - transform.position).normalized * 力度大小, ForceMode.Acceleration);
				}
			}
		}
		public float 力度大小 = 9000f;

		public float 伤害 = 900f;
	}
}
