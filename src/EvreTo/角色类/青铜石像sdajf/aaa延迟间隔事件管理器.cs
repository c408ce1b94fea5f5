/*
 * Runs two UnityEvents from coroutines: one fires once after a delay, the other fires a set number
 * of times at a fixed interval. Each kind keeps its own Coroutine handle, and every start call
 * first stops that kind's tracked coroutine, so each start replaces the previous run of its kind
 * instead of adding to it. Start can launch either run from the inspector flags. The parameterless
 * starts use the inspector fields, and the overloads take values for that run only.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

namespace EvreTo.角色类.青铜石像sdajf
{
    public class aaa延迟间隔事件管理器 : MonoBehaviour
    {
        [Header("延迟执行设置")]
        public UnityEvent 延迟执行的事件;
        /// <summary>
        /// Read once, when the default-delay coroutine reaches its first yield inside
        /// StartCoroutine, so editing it later does not change a delay already counting.
        /// </summary>
        public float 延迟时间 = 2f;
        public bool 在启动时执行延迟事件 = false;

        [Header("间隔执行设置")]
        public UnityEvent 间隔执行的事件;
        public float 间隔时间 = 1f;
        /// <summary>
        /// Re-read on every loop pass, as is 间隔时间, so edits during a run change the remaining count
        /// and waits; zero or less means the event never fires.
        /// </summary>
        public int 执行次数 = 5;
        public bool 在启动时开始间隔执行 = false;

        /// <summary>
        /// Null when no run of this kind is tracked; the stop methods act only when it is set.
        /// </summary>
        private Coroutine 当前延迟协程;
        private Coroutine 当前间隔协程;

        void Start()
        {
            // 启动时自动开始延迟执行
            if (在启动时执行延迟事件)
            {
                // Both runs begin on the same frame, so their timers count from the same start.
                开始延迟执行();
            }

            // 启动时自动开始间隔执行
            if (在启动时开始间隔执行)
            {
                开始间隔执行();
            }
        }

        #region 延迟执行功能
        // 开始延迟执行（使用默认设置）
        public void 开始延迟执行()
        {
            // 先停止之前的延迟协程
            停止延迟执行();

            // 启动新的延迟协程
            当前延迟协程 = StartCoroutine(延迟执行协程());
        }

        // 开始延迟执行（自定义设置）
        public void 开始延迟执行(float 自定义延迟时间)
        {
            // Stopping first means a restart replaces the pending wait rather than queuing a
            // second invoke.
            停止延迟执行();
            当前延迟协程 = StartCoroutine(延迟执行协程(自定义延迟时间));
        }

        // 延迟执行协程
        private IEnumerator 延迟执行协程()
        {
            yield return new WaitForSeconds(延迟时间);

            // The handle is cleared so that a later stop does not act on a finished coroutine. It
            // is cleared before the event, so a listener that starts a new run keeps its handle.
            当前延迟协程 = null;

            // 执行事件
            延迟执行的事件?.Invoke();
        }

        // 延迟执行协程（自定义时间版本）
        private IEnumerator 延迟执行协程(float 自定义延迟时间)
        {
            yield return new WaitForSeconds(自定义延迟时间);

            当前延迟协程 = null;

            // 执行事件
            延迟执行的事件?.Invoke();
        }
        #endregion

        #region 间隔执行功能
        // 开始间隔执行（使用默认设置）
        public void 开始间隔执行()
        {
            // 先停止之前的间隔协程
            停止间隔执行();

            // 启动新的间隔协程
            当前间隔协程 = StartCoroutine(间隔执行协程());
        }

        // 开始间隔执行（自定义设置）
        public void 开始间隔执行(float 自定义间隔时间, int 自定义执行次数)
        {
            停止间隔执行();
            当前间隔协程 = StartCoroutine(间隔执行协程(自定义间隔时间, 自定义执行次数));
        }

        // 间隔执行协程
        private IEnumerator 间隔执行协程()
        {
            // The wait comes before each invoke, so the first call lands one interval after start:
            // with 1 second and 5 runs the event fires at 1, 2, 3, 4 and 5 seconds.
            for (int 当前次数 = 0; 当前次数 < 执行次数; 当前次数++)
            {
                // 等待间隔时间
                yield return new WaitForSeconds(间隔时间);

                // 执行事件
                间隔执行的事件?.Invoke();
            }

            // Reached only after the last invoke, so a stop call during the run still has a handle
            // to act on.
            当前间隔协程 = null;
        }

        // 间隔执行协程（自定义参数版本）
        private IEnumerator 间隔执行协程(float 自定义间隔时间, int 自定义执行次数)
        {
            for (int 当前次数 = 0; 当前次数 < 自定义执行次数; 当前次数++)
            {
                yield return new WaitForSeconds(自定义间隔时间);
                间隔执行的事件?.Invoke();
            }

            当前间隔协程 = null;
        }
        #endregion

        #region 停止功能
        // 停止延迟执行
        public void 停止延迟执行()
        {
            if (当前延迟协程 != null)
            {
                StopCoroutine(当前延迟协程);
                当前延迟协程 = null;
            }
        }

        // 停止间隔执行
        public void 停止间隔执行()
        {
            if (当前间隔协程 != null)
            {
                StopCoroutine(当前间隔协程);
                当前间隔协程 = null;
            }
        }

        // 停止所有执行
        public void 停止所有执行()
        {
            // 停止所有协程
            StopAllCoroutines();
            // StopAllCoroutines also stops any other coroutine on this MonoBehaviour, so both
            // handles are nulled to match.
            当前延迟协程 = null;
            当前间隔协程 = null;
        }
        #endregion

        #region 便捷方法
        // 开始所有执行
        public void 开始所有执行()
        {
            // Each call stops its own kind first, so this restarts both runs from zero.
            开始延迟执行();
            开始间隔执行();
        }
        #endregion
    }
}
