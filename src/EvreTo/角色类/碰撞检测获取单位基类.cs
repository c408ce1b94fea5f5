/*
 * Base component for sphere-area checks. Start records the owner's team, either from the parent
 * Unit or from a parent TeamHolder depending on sss. 开始检测 gathers living units within 检测半径 on 检测层
 * and filters them by 效果施加对应. It optionally applies or refreshes 效果设置 on each one, then reports
 * through two virtual hooks for subclasses. 效果事件Hesed_Mod forwards DoEffect and Ping to
 * Inspector-set UnityEvents.
 */
using DM;
using Landfall.TABS;
using UnityEngine;
using UnityEngine.Events;
namespace EvreTo.角色类
{
    public class 碰撞检测获取单位基类 : MonoBehaviour
    {
        [Header("检测半径设置")]
        public float 检测半径 = 6f;
        public 施加方式 效果施加对应 = 施加方式.对敌方;
        public 检测方式 sss = 检测方式.单位;
        // 可添加在Inspector中直接关联的效果预制体
        public UnitEffectBase 效果设置;
        public LayerMask 检测层; // 在Inspector中设置Unit Layer
        //重写里面的方法即可调用效果和搜集的单位对象
        //外来效果即可直接赋值，同一方生成要求效果多种时使用连接器合并多个预制体再赋值
        #region 自带方法
        private Unit 存储单位;
        private Team 队伍信息;
        /// <summary>
        /// Must run before 开始检测, because the team filter reads 队伍信息. In 物体 mode 存储单位 stays null, so
        /// both hooks receive a null 召唤者.
        /// </summary>
        protected virtual void Start()
        {
            if (sss == 检测方式.单位)
            {
                存储单位 = GetComponentInParent<Unit>();
                队伍信息 = 存储单位.data.team;
            }
            if (sss == 检测方式.物体)
            {
                队伍信息=GetComponentInParent<TeamHolder>().team;
            }
        }
        public void 开始检测()
        {
            
            // One unit can own several colliders in range, and no dedup is made. The same Unit can
            // therefore appear more than once in 单位集 and reach the hooks more than once.
            Collider[] 检测集 = Physics.OverlapSphere(transform.position, 检测半径, 检测层);
            if (检测集.Length == 0)
            {
                // With no overlaps, 完成所有检测 still fires, but with null rather than an empty array.
                完成所有检测(存储单位, null);
                return;
            }
            System.Collections.Generic.List<Unit> 单位集 = new System.Collections.Generic.List<Unit>();
            for (int i = 0; i < 检测集.Length; i++)
            {
                Unit 碰撞到的单位 = 检测集[i].GetComponentInParent<Unit>();
                if (碰撞到的单位 == null) continue;
                if (碰撞到的单位.data.Dead) continue;
                bool 是否生效 = false;
                switch (效果施加对应)
                {
                    case 施加方式.对敌方:
                        // 对敌方 keeps units whose team differs from the stored one; 对自己和对于 keeps
                        // units on the same team.
                        是否生效 = 碰撞到的单位.data.team != 队伍信息;
                        break;
                    case 施加方式.全部:
                        是否生效 = true;
                        break;
                    case 施加方式.对自己和对于:
                        是否生效 = 碰撞到的单位.data.team == 队伍信息;
                        break;
                    case 施加方式.仅自己:
                        // 仅自己 keeps only the Unit found above this component, whichever sss mode
                        // is set.
                        Unit 召唤方单位 = GetComponentInParent<Unit>();
                        是否生效 = 碰撞到的单位 == 召唤方单位;
                        break;
                }
                if (!是否生效) continue;
                单位集.Add(碰撞到的单位);
                // 检查是否已存在相同效果
                if (效果设置)
                {
                    var 叠加效果 = UnitEffectBase.AddEffectToTarget(检测集[i].transform.gameObject, 效果设置);
                    //叠加效果为空，代表创建了新的效果，若否，则是存在相同效果，同类的效果不再生成
                    if (叠加效果 == null)
                    {
                        // The new effect is parented to the hit collider and placed at its
                        // position with identity rotation. It takes this object's team through
                        // TeamHolder, and only then is DoEffect called.
                        叠加效果 = Instantiate(效果设置, 检测集[i].transform);
                        叠加效果.transform.SetPositionAndRotation(检测集[i].transform.position, Quaternion.identity);
                        TeamHolder.AddTeamHolder(叠加效果.gameObject, gameObject);
                        叠加效果.DoEffect();

                    }
                    else
                    {
                        叠加效果.Ping();
                    }
                    // Hooks receive the new or refreshed effect instance and the current hit. When
                    // no 效果设置 is set, they receive null in its place.
                    完成单次检测(叠加效果, 存储单位, 碰撞到的单位, transform.gameObject);
                }
                else
                {
                    完成单次检测(null, 存储单位, 碰撞到的单位, transform.gameObject);
                }
                
            }
            完成所有检测(存储单位, 单位集.ToArray());
        }
        /// <summary>
        /// Both hooks are empty by default; subclasses override them to act on the results.
        /// </summary>
        public virtual void 完成单次检测(UnitEffectBase 效果实例, Unit 召唤者, Unit 受影响者, GameObject 召唤物体) { }
        public virtual void 完成所有检测(Unit 召唤者, Unit[] 受影响者) { }
        /// <summary>
        /// 调试方法
        /// </summary>
        public void 测试检测范围()
        {
            Collider[] hits = Physics.OverlapSphere(transform.position, 检测半径, 检测层);
            Debug.Log($"检测到 {hits.Length} 个碰撞体，半径 = {检测半径}");
            foreach (var col in hits)
            {
                // Lines stay visible for 5 seconds, from this object to each hit collider's
                // transform.
                Debug.DrawLine(transform.position, col.transform.position, Color.yellow, 5f);
            }
        }

        void OnDrawGizmos()
        {
            // 显示检测范围（在Scene视图中可视化）
            Gizmos.color = new Color(0, 1, 0, 0.3f);
            // A translucent filled sphere plus a solid wire outline marks 检测半径 in the Scene view.
            Gizmos.DrawSphere(transform.position, 检测半径);

            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.position, 检测半径);
        }
        #endregion
        public enum 施加方式
        {
            对敌方,
            全部,
            对自己和对于,
            仅自己,
        }
        public enum 检测方式
        {
          物体,
          单位,
        }

    }
    /// <summary>
    /// DoEffect fires 执行效果事件 for a newly created effect. Ping fires 叠加效果事件 when an existing effect
    /// is refreshed.
    /// </summary>
    public class 效果事件Hesed_Mod : UnitEffectBase
    {
        public UnityEvent 执行效果事件;
        public UnityEvent 叠加效果事件;
        public override void DoEffect()
        {
            执行效果事件?.Invoke();
        }
        public override void Ping()
        {
            叠加效果事件?.Invoke();
        }
    }
}
