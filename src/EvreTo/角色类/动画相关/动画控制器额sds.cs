/*
 * Wraps the required Animator with methods to play, pause, seek and stop named states, and raises
 * UnityEvents when a play starts, finishes or is cut off. PlayAnimationFromBeginning is the
 * central path: it cancels any pending completion watcher, restarts the state at time 0 and starts
 * WaitForAnimationComplete. That coroutine polls IsAnimationPlaying each frame and raises
 * OnAnimationCompleted when the state ends. currentAnimationName and animationCompleteCoroutine
 * are the shared state that the play, stop and seek methods and the coroutine read. Pause and
 * resume change the speed of the whole Animator, not of one state.
 */
using UnityEngine;
using System.Collections;

namespace EvreTo.角色类.动画相关
{
    [RequireComponent(typeof(Animator))]
    public class 动画控制器额sds : MonoBehaviour
    {
        [Header("动画控制")]
        [SerializeField] private Animator animator;
        [Header("动画名称配置")]
        [SerializeField] private string defaultAnimationName = "Idle";
        
        [Header("事件回调")]
        public UnityEngine.Events.UnityEvent OnAnimationStarted;
        /// <summary>
        /// Raised by WaitForAnimationComplete when the watched state stops playing, and not when a
        /// new play or StopAnimation cancels the watcher.
        /// </summary>
        public UnityEngine.Events.UnityEvent OnAnimationCompleted;
        public UnityEngine.Events.UnityEvent OnAnimationInterrupted;
        
        private string currentAnimationName;
        /// <summary>
        /// Handle of the pending completion watcher; null means none is running, which decides
        /// whether the play and stop methods raise OnAnimationInterrupted.
        /// </summary>
        private Coroutine animationCompleteCoroutine;
        
        void Awake()
        {
            // 自动获取Animator组件
            if (animator == null)
                animator = GetComponent<Animator>();
        }
        
        void OnEnable()
        {
            // 默认启用时播放默认动画
            if (!string.IsNullOrEmpty(defaultAnimationName))
            {
                // On the first enable currentAnimationName is still null, so this restarts the
                // default at time 0 and starts a watcher.
                PlayAnimation(defaultAnimationName);
            }
        }
        
        /// <summary>
        /// 从起始时间播放指定动画
        /// </summary>
        public void PlayAnimationFromBeginning(string animationName)
        {
            if (animator == null || string.IsNullOrEmpty(animationName))
            {
                Debug.LogWarning("动画播放器: 无效的动画参数", this);
                return;
            }
            
            // 停止当前动画完成协程
            if (animationCompleteCoroutine != null)
            {
                StopCoroutine(animationCompleteCoroutine);
                OnAnimationInterrupted?.Invoke();
            }
            
            // 强制从起始时间播放 (time index = 0)
            animator.Play(animationName, -1, 0f);
            // Evaluating with zero delta applies the new state at once, so
            // GetCurrentAnimatorStateInfo returns it in this same frame.
            animator.Update(0f); // 强制立即更新
            
            currentAnimationName = animationName;
            OnAnimationStarted?.Invoke();
            
            // 启动动画完成检测
            animationCompleteCoroutine = StartCoroutine(WaitForAnimationComplete());
            
            Debug.Log($"动画播放器: 开始播放动画 '{animationName}'", this);
        }
        
        /// <summary>
        /// 播放指定动画（保留当前进度）
        /// </summary>
        public void PlayAnimation(string animationName)
        {
            if (animator == null || string.IsNullOrEmpty(animationName)) return;
            
            // Only a change of name restarts the state. Repeating the current name calls Play with
            // no time offset, which does not force time 0, does not raise OnAnimationStarted and
            // does not start a watcher.
            if (currentAnimationName != animationName)
            {
                PlayAnimationFromBeginning(animationName);
            }
            else
            {
                // 继续当前动画
                animator.Play(animationName);
            }
        }
        
        /// <summary>
        /// 暂停当前动画
        /// </summary>
        public void PauseAnimation()
        {
            if (animator != null)
            {
                animator.speed = 0f;
                Debug.Log("动画播放器: 动画已暂停", this);
            }
        }
        
        /// <summary>
        /// 继续播放动画
        /// </summary>
        public void ResumeAnimation()
        {
            if (animator != null)
            {
                animator.speed = 1f;
                Debug.Log("动画播放器: 动画已恢复播放", this);
            }
        }

        /// <summary>
        /// 停止当前动画并播放默认动画
        /// </summary>
        public void StopAnimation()
        {
            if (animator != null)
            {
                // 触发状态机中设置的Stop trigger
                animator.SetTrigger("Stop");
                
                // 强制播放默认动画
                animator.Play(defaultAnimationName, -1, 0f);
                // The default becomes current without raising OnAnimationStarted or starting a
                // watcher, so no completion event follows a stop.
                currentAnimationName = defaultAnimationName;
                
                // 停止动画完成检测协程
                if (animationCompleteCoroutine != null)
                {
                    StopCoroutine(animationCompleteCoroutine);
                    OnAnimationInterrupted?.Invoke();
                    animationCompleteCoroutine = null;
                }
                
                Debug.Log("动画播放器: 动画已停止", this);
            }
        }
        
        /// <summary>
        /// 设置动画播放速度
        /// </summary>
        public void SetAnimationSpeed(float speed)
        {
            if (animator != null)
            {
                // Negative values clamp to 0, which pauses the Animator; the log prints the
                // requested value, so -2 logs -2 while the speed is 0.
                animator.speed = Mathf.Max(0f, speed);
                Debug.Log($"动画播放器: 播放速度设置为 {speed}", this);
            }
        }
        
        /// <summary>
        /// 切换动画暂停/播放状态
        /// </summary>
        public void ToggleAnimationPause()
        {
            if (animator != null)
            {
                // Any positive speed becomes 0 and 0 becomes 1, so a custom speed is not restored:
                // 2 toggles to 0 and then to 1.
                animator.speed = animator.speed > 0 ? 0f : 1f;
                Debug.Log($"动画播放器: 切换播放状态 - 速度: {animator.speed}", this);
            }
        }
        
        /// <summary>
        /// 跳转到动画的指定时间点 (0-1 normalized time)
        /// </summary>
        public void SetAnimationTime(float normalizedTime)
        {
            // This needs a prior play through PlayAnimationFromBeginning or a StopAnimation,
            // because those set currentAnimationName.
            if (animator != null && !string.IsNullOrEmpty(currentAnimationName))
            {
                // 限制在0-1范围内
                normalizedTime = Mathf.Clamp01(normalizedTime);
                
                // 应用到当前动画
                animator.Play(currentAnimationName, -1, normalizedTime);
                animator.Update(0f); // 强制立即更新
                
                // The clamped value is logged as a percentage, so 0.25 logs 25.
                Debug.Log($"动画播放器: 跳转到 {normalizedTime*100}%", this);
            }
        }
        
        /// <summary>
        /// 获取当前动画进度 (0-1)
        /// </summary>
        public float GetCurrentAnimationProgress()
        {
            if (animator != null)
            {
                // 确保返回0-1范围内的值
                return animator.GetCurrentAnimatorStateInfo(0).normalizedTime % 1f;
            }
            return 0f;
        }
        
        /// <summary>
        /// 检查指定动画是否正在播放
        /// </summary>
        public bool IsAnimationPlaying(string animationName = null)
        {
            if (animator == null) return false;
            
            AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
            
            if (string.IsNullOrEmpty(animationName))
            {
                // Any layer-0 state counts as playing until its normalized time reaches 1, or
                // while a transition is running; a looping state at 1.2 counts as not playing.
                return stateInfo.normalizedTime < 1.0f || animator.IsInTransition(0);
            }
            
            // The name must match the current layer-0 state, so once the Animator moves to another
            // state this is false even if that state is mid-play.
            return stateInfo.IsName(animationName) && 
                   (stateInfo.normalizedTime < 1.0f || animator.IsInTransition(0));
        }
        
        /// <summary>
        /// 设置动画是否循环播放
        /// </summary>
        public void ToggleAnimationLoop(bool loop)
        {
            if (animator != null && !string.IsNullOrEmpty(currentAnimationName))
            {
                Debug.Log($"动画播放器: 循环播放设置为 {loop}", this);
            }
        }
        
        /// <summary>
        /// 播放默认动画
        /// </summary>
        public void PlayDefaultAnimation()
        {
            if (!string.IsNullOrEmpty(defaultAnimationName))
            {
                PlayAnimationFromBeginning(defaultAnimationName);
            }
        }
        
        /// <summary>
        /// 协程：等待动画播放完成
        /// </summary>
        private IEnumerator WaitForAnimationComplete()
        {
            // 等待一帧确保动画开始
            yield return null;
            
            // 等待动画播放结束
            while (IsAnimationPlaying(currentAnimationName))
            {
                // The first yield gives the state one frame to settle. After that the loop ends,
                // and the completion event fires, once the state reaches time 1 or layer 0 leaves
                // it; a looping state ends here after its first pass.
                yield return null;
            }
            
            // 动画完成
            OnAnimationCompleted?.Invoke();
            // Clearing the handle means a later play or stop does not raise OnAnimationInterrupted
            // for a watcher that has already finished.
            animationCompleteCoroutine = null;
            
            Debug.Log($"动画播放器: 动画 '{currentAnimationName}' 播放完成", this);
        }
        
        // 测试方法：在Inspector中添加右键菜单选项
        [ContextMenu("测试播放默认动画")]
        private void TestPlayDefaultAnimation()
        {
            PlayDefaultAnimation();
        }
        
        /// <summary>
        /// These entries appear in the component's context menu in the Inspector and forward to the
        /// public methods for testing in the editor.
        /// </summary>
        [ContextMenu("暂停动画")]
        private void TestPauseAnimation()
        {
            PauseAnimation();
        }
        
        [ContextMenu("恢复动画")]
        private void TestResumeAnimation()
        {
            ResumeAnimation();
        }
    }
}
