/*
 * Keeps a laser beam drawn while it is active. Each frame a coroutine casts a ray forward from
 * 激光起点 and sorts the hits by distance. When 无友伤 is set it drops hits on the own team's units, then
 * keeps at most 最大穿透个数 of the nearest. 激光终点 moves to the farthest kept hit, or to full range when
 * nothing is hit, and the two-point LineRenderer is redrawn. Effects spawn at every kept hit at
 * most once per 实例化爆炸特效间隔. 启动激光 and 关闭激光 toggle the flag that keeps the loop alive, and 获取当前命中物体
 * repeats the same cast and filter to return objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Landfall.TABS;
using System.Linq;

namespace EvreTo.角色类.青铜石像sdajf
{
    public class 激光攻击脚本 : MonoBehaviour
    {
        [Header("射线参数")]
        public LayerMask 射线检测层 = ~0; // 默认检测所有层
        /// <summary>
        /// Both the cast length and the endpoint used when nothing is hit.
        /// </summary>
        public float 最大延伸距离 = 100f;
        /// <summary>
        /// Caps kept hits after filtering; with 8 filtered hits and a cap of 5, only the 5 nearest
        /// count.
        /// </summary>
        public int 最大穿透个数 = 5;
        [Header("激光组件")]
        public LineRenderer 激光线渲染器;
        public Transform 激光起点;
        public Transform 激光终点;
        public GameObject 特效预制体;

        [Header("特效参数")]
        public float 实例化爆炸特效间隔 = 0.2f; // 特效实例化间隔

        /// <summary>
        /// Handle to the running beam loop, or null while the beam is off.
        /// </summary>
        private Coroutine 激光协程;

        /// <summary>
        /// Points from the latest frame, kept only for the selection gizmos.
        /// </summary>
        private List<Vector3> 命中点列表 = new List<Vector3>();
        private bool 是否正在攻击 = false;
        /// <summary>
        /// Red is only the value before Start reads the root Unit's team.
        /// </summary>
        private Team 队伍标识 = Team.Red;
        /// <summary>
        /// When true, colliders whose root Unit is on this team are skipped; colliders with no Unit
        /// on their root are always kept.
        /// </summary>
        public bool 无友伤 = true;
        
        void Start()
        {
            // Hides the renderer and clears state so the beam starts off until 启动激光 is called.
            关闭激光();
            // Read once in Start, so a later team change is not picked up by the filter.
            队伍标识 = transform.root.GetComponent<Unit>().Team;
        }

        // 开始发射激光
        public void 启动激光()
        {
            // Calling again while active does nothing, so only one loop runs.
            if (是否正在攻击) return;
            
            是否正在攻击 = true;
            激光线渲染器.enabled = true;

            // Guards against a leftover handle before a new loop is stored.
            if (激光协程 != null)
                StopCoroutine(激光协程);
            
            激光协程 = StartCoroutine(持续发射激光());
        }

        // 停止发射激光
        public void 关闭激光()
        {
            // Clearing the flag alone would let the loop exit on its next check; the coroutine is
            // also stopped so it ends immediately.
            是否正在攻击 = false;
            
            if (激光协程 != null)
            {
                StopCoroutine(激光协程);
                激光协程 = null;
            }
            
            激光线渲染器.enabled = false;
            命中点列表.Clear();
        }

        // 持续发射激光的协程
        IEnumerator 持续发射激光()
        {
            // Starting at 0 means effects spawn on the first frame with hits once Time.time has
            // reached the interval.
            float 最后特效时间 = 0f;
            
            // Re-checked each frame, so the loop ends on the frame after the flag is cleared.
            while (是否正在攻击)
            {
                // 执行穿透射线检测并获取所有命中点
                List<Vector3> 所有命中点 = 执行穿透射线检测();
                
                // 更新激光终点位置
                if (所有命中点.Count > 0)
                {
                    // 获取最后一个命中点作为激光终点
                    Vector3 终点 = 所有命中点[所有命中点.Count - 1];
                    // Hits are sorted near to far, so the last one is the farthest kept; with a
                    // cap of 5 the beam stops at the fifth hit.
                    激光终点.position = 终点;
                }
                else
                {
                    // 如果没有命中点，设置激光终点为射线方向的最大延伸距离处
                    Vector3 默认终点 = 激光起点.position + 激光起点.forward * 最大延伸距离;
                    // No kept hits, including when every hit was friendly, draws the beam to full
                    // range.
                    激光终点.position = 默认终点;
                }
                
                // 更新线段渲染 - 使用穿透处理后的终点
                激光线渲染器.SetPosition(0, 激光起点.position);
                激光线渲染器.SetPosition(1, 激光终点.position);
                
                // 如果有特效预制体，控制特效实例化频率
                if (所有命中点.Count > 0 && Time.time - 最后特效时间 >= 实例化爆炸特效间隔)
                {
                    // All kept hits spawn an effect in the same frame, so 3 hits with a 0.2 s
                    // interval give 3 effects every 0.2 seconds.
                    foreach (Vector3 命中点 in 所有命中点)
                    {
                        if (特效预制体 != null)
                        {
                            TeamHolder.AddTeamHolder(Instantiate(特效预制体, 命中点, Quaternion.identity), gameObject);
                        }
                    }
                    // The timer resets only when effects were spawned, so a frame with no hits
                    // does not delay the next burst.
                    最后特效时间 = Time.time;
                }

                // 存储最后一帧所有命中点
                命中点列表 = 所有命中点;
                // Yielding null redraws and re-casts once per rendered frame.
                yield return null;
            }
        }

        // 穿透射线检测方法
        List<Vector3> 执行穿透射线检测()
        {
            List<Vector3> 命中点 = new List<Vector3>();
            Vector3 起点 = 激光起点.position;
            Vector3 方向 = 激光起点.forward;
            
            // 发射射线并获取所有碰撞信息
            RaycastHit[] hits = Physics.RaycastAll(起点, 方向, 最大延伸距离, 射线检测层);
            
            // 按距离从近到远排序
            System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
            
            // 根据无友伤设置过滤命中点
            List<RaycastHit> 过滤后的命中 = new List<RaycastHit>();
            
            // Each hit counts separately, so several colliders of one enemy unit can use up
            // several slots of the cap.
            if (无友伤)
            {
                // 过滤掉友方单位
                foreach (RaycastHit hit in hits)
                {
                    // Team is read from the root of the hit collider, the same way this component
                    // finds its own unit.
                    Unit 命中单位 = hit.collider.transform.root.GetComponent<Unit>();
                    if (命中单位 != null)
                    {
                        // 如果命中的是单位，检查是否为敌方
                        if (命中单位.Team != 队伍标识)
                        {
                            过滤后的命中.Add(hit);
                        }
                        // 如果是友方单位，跳过（不添加到过滤后的命中中）
                    }
                    else
                    {
                        // 如果不是单位（例如是环境、道具等），添加到过滤后的命中中
                        过滤后的命中.Add(hit);
                    }
                }
            }
            else
            {
                // 如果允许友伤，直接使用所有命中
                过滤后的命中.AddRange(hits);
            }
            
            // 从近到远处理命中点（穿透处理）
            int 最大处理个数 = Mathf.Min(过滤后的命中.Count, 最大穿透个数);
            
            // Hits past the cap are ignored even though the ray reached them.
            for (int i = 0; i < 最大处理个数; i++)
            {
                RaycastHit hit = 过滤后的命中[i];
                命中点.Add(hit.point);
            }
            
            return 命中点;
        }

        // 获取当前所有命中的物体
        public List<GameObject> 获取当前命中物体()
        {
            // Casts again instead of reusing 命中点列表, so the result matches the current transform at
            // the time of the call.
            List<GameObject> 命中物体 = new List<GameObject>();
            Vector3 起点 = 激光起点.position;
            Vector3 方向 = 激光起点.forward;
            
            // 发射射线并获取所有碰撞信息
            RaycastHit[] hits = Physics.RaycastAll(起点, 方向, 最大延伸距离, 射线检测层);
            
            // 按距离从近到远排序
            System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
            
            // 根据无友伤设置过滤命中物体
            List<RaycastHit> 过滤后的命中 = new List<RaycastHit>();
            
            if (无友伤)
            {
                // 过滤掉友方单位
                foreach (RaycastHit hit in hits)
                {
                    Unit 命中单位 = hit.collider.transform.root.GetComponent<Unit>();
                    if (命中单位 != null)
                    {
                        // 如果命中的是单位，检查是否为敌方
                        if (命中单位.Team != 队伍标识)
                        {
                            过滤后的命中.Add(hit);
                        }
                        // 如果是友方单位，跳过
                    }
                    else
                    {
                        // 如果不是单位（例如是环境、道具等），添加到过滤后的命中中
                        过滤后的命中.Add(hit);
                    }
                }
            }
            else
            {
                // 如果允许友伤，直接使用所有命中
                过滤后的命中.AddRange(hits);
            }
            
            // 从近到远处理命中物体（穿透处理）
            int 最大处理个数 = Mathf.Min(过滤后的命中.Count, 最大穿透个数);
            
            for (int i = 0; i < 最大处理个数; i++)
            {
                RaycastHit hit = 过滤后的命中[i];
                // One entry per kept collider, so the same unit can appear more than once.
                命中物体.Add(hit.collider.gameObject);
            }
            
            return 命中物体;
        }

        // 在Scene视图中绘制Gizmos用于调试
        void OnDrawGizmosSelected()
        {
            // Without a start point nothing is drawn; hit spheres show the points stored from the
            // last beam frame.
            if (激光起点 == null) return;

            Gizmos.color = Color.yellow;
            Vector3 直线结束点 = 激光起点.position + 激光起点.forward * 最大延伸距离;
            Gizmos.DrawLine(激光起点.position, 直线结束点);

            Gizmos.color = Color.red;
            foreach (Vector3 点 in 命中点列表)
            {
                Gizmos.DrawSphere(点, 0.1f);
            }
        }
    }
}
