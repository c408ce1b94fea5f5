/*
 * Fires one of several UnityEvents chosen by index when the unit's current distance to its target
 * is above, or at most, the threshold at that same index. The unit data is fetched once in Start,
 * and without it both methods do nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using Landfall.TABS;
namespace EvreTo.角色类.青铜石像sdajf
{
    public class 距离目标事件 : MonoBehaviour
    {

      /// <summary>
      /// Thresholds pair with 距离事件 by index, so both arrays need more than 索引 entries.
      /// </summary>
      public float[] 距离事件阈值;
      public UnityEvent[] 距离事件;
        Unit 此单位;    
        DataHandler 单位数据;

        void Start()
        {
            此单位 = transform.root.GetComponent<Unit>();
            // With no Unit on the root, 单位数据 stays null and both trigger methods return without
            // firing.
            if (此单位) 单位数据 = 此单位.data;
        }
        
        public void 触发指定索引大于阈值事件(int 索引)
        {
            if (单位数据 != null)
            {
                // Strictly greater: with threshold 5 and distance 5, this method does not fire.
                if (单位数据.distanceToTarget > 距离事件阈值[索引])
                {
                    距离事件[索引].Invoke();
                }
            }
        }



        public void 触发指定索引小于阈值事件(int 索引)
        {
            if (单位数据 != null)
            {
                // Equal distances fire here, so threshold 5 with distance 5 fires this method and
                // not the greater-than one.
                if (单位数据.distanceToTarget <= 距离事件阈值[索引])
                {
                    距离事件[索引].Invoke();
                }
            }
        }



    }
}
