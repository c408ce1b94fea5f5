/*
 * Drives three ring objects through a slam attack. Each ring is moved under the unit's root
 * transform. It then grows by 缩放倍率 while rising to a point 上升高度 above the target's main rig and
 * turning to its reference rotation. Next it drops onto the ground found by a downward raycast and
 * spawns the optional effect there, then either eases back to its cached local pose or shrinks to
 * zero. Start caches each ring's parent and local transform, and every restart and stop snaps or
 * eases back to that snapshot. One running coroutine per ring is kept in a dictionary, so
 * releasing a ring again stops its previous run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Landfall.TABS;
using System.Linq;
 
namespace EvreTo.角色类.青铜石像sdajf
{
    public class 天地环砸击 : MonoBehaviour
    {
        [Header("核心参数")]
        public float 缩放倍率 = 3f;
        /// <summary>
        /// Sets the fall duration as distance divided by this value, so a 30-unit drop at 20 takes
        /// 1.5 seconds.
        /// </summary>
        public float 坠落速度 = 20f;
        public float 移动速度 = 5f;
        public float 上升高度 = 15f;
        /// <summary>
        /// 恢复环状态平滑 turns this into a duration of 1/恢复速度 seconds, so 1 gives one second and 2 gives
        /// half a second, whatever the distance.
        /// </summary>
        public float 恢复速度 = 1f; // 恢复原位速度（每秒移动的世界单位）
        /// <summary>
        /// True makes a finished ring ease back to its cached pose; false leaves it at the landing
        /// point and shrinks it to zero scale.
        /// </summary>
        public bool 恢复位置 = false;
        /// <summary>
        /// Used like 恢复速度: the shrink lasts 1/缩放回去速度 seconds, so 3 gives about 0.33 seconds.
        /// </summary>
        public float 缩放回去速度 = 3f;

        [Header("环物体引用")]
        public Transform 天环;
        public Transform 地环;
        public Transform 人环;
        public Transform 天环旋转参考;
        public Transform 地环旋转参考;
        public Transform 人环旋转参考;
        public GameObject 特效预制体;

        /// <summary>
        /// Holds at most one running skill coroutine per ring; an entry is removed when its run
        /// finishes or a stop method halts it.
        /// </summary>
        private Dictionary<Transform, Coroutine> 运行中的协程 = new Dictionary<Transform, Coroutine>();
        /// <summary>
        /// Filled only in Start, so a ring assigned later has no snapshot and the snap and ease
        /// steps skip it.
        /// </summary>
        private Dictionary<Transform, 环状态缓存> 环状态字典 = new Dictionary<Transform, 环状态缓存>();
        private DataHandler 此单位数据;

        // 环状态数据结构
        private class 环状态缓存
        {
            /// <summary>
            /// Snapshot of where a ring sits in its original hierarchy; local values only make
            /// sense together with this parent.
            /// </summary>
            public Transform 父级;
            public Vector3 局部位置;
            public Quaternion 局部旋转;
            public Vector3 局部缩放;
        }



        void Start()
        {
            // Expects a Unit on the root; its data supplies the target that every run aims at.
            此单位数据 = transform.root.GetComponent<Unit>().data;
            
            // 缓存初始状态
            缓存环状态(天环);
            缓存环状态(地环);
            缓存环状态(人环);
        }

        void 缓存环状态(Transform 环)
        {
            if (环 == null) return;

            环状态缓存 状态 = new 环状态缓存
            {
                父级 = 环.parent,
                局部位置 = 环.localPosition,
                局部旋转 = 环.localRotation,
                局部缩放 = 环.localScale
            };
            
            // Indexer assignment, so the same Transform assigned to two ring slots keeps a single
            // snapshot instead of throwing.
            环状态字典[环] = 状态;
        }

        // 释放天环
        public void 释放天环()
        {
            // A ring fires only when both the ring and its rotation reference are assigned;
            // otherwise the call does nothing.
            if (天环 != null && 天环旋转参考 != null)
            {
                启动环技能(天环, 天环旋转参考);
            }
        }

        // 释放地环
        public void 释放地环()
        {
            if (地环 != null && 地环旋转参考 != null)
            {
                启动环技能(地环, 地环旋转参考);
            }
        }

        // 释放人环
        public void 释放人环()
        {
            if (人环 != null && 人环旋转参考 != null)
            {
                启动环技能(人环, 人环旋转参考);
            }
        }
        
        /// <summary>
        /// The prefab is read when a ring lands, so a run already in flight uses the new effect if
        /// this is called before the landing.
        /// </summary>
        public void 修改特效(GameObject 特效)
        {
            特效预制体 = 特效;
        }

        void 启动环技能(Transform 环, Transform 旋转参考)
        {
            // 如果该环正在执行技能，先停止并恢复原状
            if (运行中的协程.ContainsKey(环) && 运行中的协程[环] != null)
            {
                // Stopping the coroutine leaves the ring wherever it was mid-flight; the snap
                // below puts it back before the new run.
                StopCoroutine(运行中的协程[环]);
            }
            // Snapping back before every run makes it begin from the cached pose rather than from
            // mid-flight or from the zero scale an earlier run shrank it to.
            恢复环状态立即(环);

            // The handle is stored so a later release or stop can halt exactly this run.
            Coroutine 协程 = StartCoroutine(环技能协程(环, 旋转参考));
            运行中的协程[环] = 协程;
        }

        // 立即恢复环状态（用于中断技能时）
        void 恢复环状态立即(Transform 环)
        {
            // Rings without a cached snapshot are left where they are.
            if (!环状态字典.ContainsKey(环)) return;

            环状态缓存 状态 = 环状态字典[环];
            
            // The parent is restored first because the local values that follow are relative to
            // it.
            环.SetParent(状态.父级);
            环.localPosition = 状态.局部位置;
            环.localRotation = 状态.局部旋转;
            环.localScale = 状态.局部缩放;
        }

        // 平滑恢复环状态（技能完成后）
        IEnumerator 恢复环状态平滑(Transform 环)
        {
            // Without a snapshot the ease ends at once, leaving the ring where it is.
            if (!环状态字典.ContainsKey(环)) yield break;

            环状态缓存 状态 = 环状态字典[环];
            Transform 目标父级 = 状态.父级;

            // 先设置父级
            环.SetParent(目标父级);

            // 保存当前局部变换作为起始点
            Vector3 起始位置 = 环.localPosition;
            Quaternion 起始旋转 = 环.localRotation;
            Vector3 起始缩放 = 环.localScale;

            // 目标值
            Vector3 目标位置 = 状态.局部位置;
            Quaternion 目标旋转 = 状态.局部旋转;
            Vector3 目标缩放 = 状态.局部缩放;

            float 当前时间 = 0f;
            // Example: 恢复速度 = 0.5 gives a 2-second ease from wherever the ring landed back to its
            // original local pose.
            float 总时间 = 1f / 恢复速度; // 根据速度计算总时间

            while (当前时间 < 总时间)
            {
                当前时间 += Time.deltaTime;
                // On the last frame 进度 can exceed 1; SmoothStep clamps it, so the interpolation
                // never overshoots.
                float 进度 = 当前时间 / 总时间;

                // 平滑过渡
                进度 = Mathf.SmoothStep(0, 1, 进度);

                // 插值计算当前值
                环.localPosition = Vector3.Lerp(起始位置, 目标位置, 进度);
                环.localRotation = Quaternion.Slerp(起始旋转, 目标旋转, 进度);
                环.localScale = Vector3.Lerp(起始缩放, 目标缩放, 进度);

                yield return null;
            }

            // 确保最终值精确
            环.localPosition = 状态.局部位置;
            // Frame steps rarely land exactly on 总时间, so the cached values are written once more.
            环.localRotation = 状态.局部旋转;
            环.localScale = 状态.局部缩放;
        }
        
        /// <summary>
        /// Shrinks the ring in place from its current scale to zero over 1/缩放回去速度 seconds; the ring
        /// stays parented to the root at the landing point.
        /// </summary>
        IEnumerator 零缩放协程(Transform 环)
        {
            // 保存当前局部变换作为起始点
            Vector3 起始缩放 = 环.localScale;

            // 目标值
            Vector3 目标缩放 = Vector3.zero;

            float 当前时间 = 0f;
            // With 缩放回去速度 = 3 and frames of 0.02 s, the loop runs about 17 frames before the final
            // assignment.
            float 总时间 = 1f / 缩放回去速度; // 根据速度计算总时间

            while (当前时间 < 总时间)
            {
                当前时间 += Time.deltaTime;
                float 进度 = 当前时间 / 总时间;

                // 平滑过渡
                进度 = Mathf.SmoothStep(0, 1, 进度);

                // 插值计算当前值
                环.localScale = Vector3.Lerp(起始缩放, 目标缩放, 进度);

                yield return null;
            }

            // 确保最终值精确
            环.localScale = 目标缩放;
        }

        /// <summary>
        /// Runs the rise, fall, effect and recover phases in sequence; each phase is a nested
        /// coroutine that this one waits on.
        /// </summary>
        IEnumerator 环技能协程(Transform 环, Transform 旋转参考)
        {
            环状态缓存 缓存状态 = 环状态字典[环];
            
            
            // Parenting to the root stops limb animation from dragging the ring while it moves in
            // world space.
            环.SetParent(环.root); // 设置为单位根物体
            
            Vector3 世界起始位置 = 环.position;
            Quaternion 世界起始旋转 = 环.rotation;
            // Local scale is read after reparenting, so it is relative to the root and becomes the
            // base that 缩放倍率 multiplies.
            Vector3 世界起始缩放 = 环.localScale;

            // The target position is sampled once, so the ring slams where the target stood at
            // release, not where it moves afterward.
            Vector3 目标位置 = 此单位数据.targetData.mainRig.position;

            // Example: target at (0,0,0) with 上升高度 15 gives a hover point of (0,15,0).
            Vector3 上升目标位置 = 目标位置 + Vector3.up * 上升高度;

            yield return 移动旋转缩放协程(环, 上升目标位置,
                旋转参考.rotation, 世界起始位置, 世界起始旋转, 世界起始缩放);

            Vector3 坠落目标点 = 目标位置;

            
            
            
            
            
            // Starting 50 units up with a 100-unit cast searches from 50 above to 50 below the
            // target, limited to colliders in mask 512.
            Ray 射线 = new Ray(目标位置 + Vector3.up * 50f, Vector3.down);
            RaycastHit 击中信息;

            if (Physics.Raycast(射线, out 击中信息, 100f,512)) // 512是地面层级
            {
                坠落目标点 = 击中信息.point;
                Debug.Log("检测到地面，击中点: " + 坠落目标点);
            }
            else
            {
                坠落目标点 = 目标位置;
                Debug.Log("未检测到地面，使用目标位置: " + 坠落目标点);
            }

            // Falls to the ground hit when one is found, otherwise straight to the sampled target
            // position.
            yield return 坠落协程(环, 坠落目标点);

            if (特效预制体 != null)
            {
                // The effect is spawned without a parent at the landing point and given this
                // object's team through TeamHolder.
                GameObject 特效 = Instantiate(特效预制体, 坠落目标点, Quaternion.identity);
                TeamHolder.AddTeamHolder(特效, gameObject);
            }

            if (恢复位置)
            {
                // 平滑恢复到原位
                yield return 恢复环状态平滑(环);
            }else
            {
                yield return 零缩放协程(环);
            }


            // Clears the entry on normal completion so the stop methods no longer treat this ring
            // as running.
            if (运行中的协程.ContainsKey(环))
            {
                运行中的协程.Remove(环);
            }
        }


        /// <summary>
        /// Rise phase: moves in world space, turns to the reference rotation and grows the scale
        /// over a fixed time.
        /// </summary>
        IEnumerator 移动旋转缩放协程(Transform 环, Vector3 目标位置, Quaternion 目标旋转,
            Vector3 起始位置, Quaternion 起始旋转, Vector3 起始缩放)
        {
            // Example: a root-relative scale of 1 with 缩放倍率 3 ends at 3.
            Vector3 目标缩放 = 起始缩放 * 缩放倍率;
            float 移动时间 = 0f;
            // The rise always lasts 1.5 seconds regardless of distance, so farther targets mean a
            // faster climb.
            float 总时间 = 1.5f;

            while (移动时间 < 总时间)
            {
                移动时间 += Time.deltaTime;
                float 进度 = 移动时间 / 总时间;
                进度 = Mathf.SmoothStep(0, 1, 进度);

                环.position = Vector3.Lerp(起始位置, 目标位置, 进度);
                环.rotation = Quaternion.Slerp(起始旋转, 目标旋转, 进度);
                环.localScale = Vector3.Lerp(起始缩放, 目标缩放, 进度);

                yield return null;
            }

            环.position = 目标位置;
            环.rotation = 目标旋转;
            环.localScale = 目标缩放;
        }

        IEnumerator 坠落协程(Transform 环, Vector3 目标位置)
        {
            Vector3 起始位置 = 环.position;
            float 距离 = Vector3.Distance(起始位置, 目标位置);
            // A zero distance gives zero time, so the loop is skipped and the ring is simply
            // placed at the target.
            float 坠落时间 = 距离 / 坠落速度;

            float 当前时间 = 0f;

            while (当前时间 < 坠落时间)
            {
                当前时间 += Time.deltaTime;
                float 进度 = 当前时间 / 坠落时间;
                // Squaring progress makes the drop start slowly and speed up; at half time the
                // ring has covered a quarter of the distance.
                进度 = 进度 * 进度;
                环.position = Vector3.Lerp(起始位置, 目标位置, 进度);
                yield return null;
            }

            // Puts the ring exactly on the landing point, where the effect spawns.
            环.position = 目标位置;
        }

        public void 停止所有技能()
        {
            // The keys are copied to a list, so the loop works on a snapshot while each ring is
            // stopped.
            foreach (Transform 环 in 运行中的协程.Keys.ToList())
            {
                if (环 != null)
                {
                    // Each halted ring then gets a new smooth-return coroutine that is not stored
                    // in the dictionary.
                    StopCoroutine(运行中的协程[环]);
                    // 恢复环状态
                    StartCoroutine(恢复环状态平滑(环));
                }
            }

            // Cleared after the loop, so a release right after this call starts a fresh run
            // without stopping anything.
            运行中的协程.Clear();
        }

        /// <summary>
        /// Does nothing unless the ring has a tracked run; after natural completion its entry is
        /// already gone.
        /// </summary>
        public void 停止天环技能()
        {
            if (运行中的协程.ContainsKey(天环))
            {
                StopCoroutine(运行中的协程[天环]);
                // 恢复天环到原位置
                StartCoroutine(恢复环状态平滑(天环));
                // The entry is dropped while the ring is still easing home, so the ease itself is
                // not tracked.
                运行中的协程.Remove(天环);
            }
        }

        public void 停止地环技能()
        {
            if (运行中的协程.ContainsKey(地环))
            {
                StopCoroutine(运行中的协程[地环]);
                // 恢复地环到原位置
                StartCoroutine(恢复环状态平滑(地环));
                运行中的协程.Remove(地环);
            }
        }

        public void 停止人环技能()
        {
            if (运行中的协程.ContainsKey(人环))
            {
                StopCoroutine(运行中的协程[人环]);
                // 恢复人环到原位置
                StartCoroutine(恢复环状态平滑(人环));
                运行中的协程.Remove(人环);
            }
        }

        /// <summary>
        /// Runs the stop path when the component goes away, halting every tracked ring run.
        /// </summary>
        void OnDestroy()
        {
            停止所有技能();
        }
    }
}
