/*
 * Tints a set of renderers toward a target colour and emission over time. 初始化缓存 takes per-renderer
 * material instances and records each material's colour and emission under the first matching
 * property name. Every later blend is computed from these cached base values. 设置颜色变化程度 clamps the
 * degree, stops any running transition and starts a coroutine that eases each material from its
 * current values toward its base value lerped toward the target by that degree. 开始变化 reuses the
 * stored degree, and 恢复原状 uses zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EvreTo.角色类.青铜石像23
{
    public class 平滑颜色改变器 : MonoBehaviour
    {
        [Header("目标渲染器")]
        public Renderer[] 指定渲染器;

        [Header("目标颜色")]
        public Color 对应变化到颜色 = new Color(1f, 0.15f, 0f, 1f);

        [Header("发光")]
        [Tooltip("自发光颜色，烤红时一般用暗红")]
        public Color 发光颜色 = new Color(1f, 0.1f, 0f, 1f);

        [Tooltip("最大自发光强度")]
        public float 最大发光强度 = 1.5f;

        [Header("变化控制")]
        [Range(0, 1)]
        [Tooltip("0=不变化，1=完全变成目标颜色")]
        public float 颜色变化程度 = 0.1f;

        [Tooltip("从当前状态过渡到目标状态所需时间（秒）")]
        public float 过渡时间 = 1f;

        // 材质颜色缓存列表
        private readonly List<材质缓存> _缓存列表 = new List<材质缓存>();
        private bool _已初始化 = false;

        // 颜色属性名（HDRP / URP / Standard）
        private static readonly string[] 颜色属性名 = { "_Color", "_BaseColor", "_TintColor" };
        private static readonly string[] 自发光属性名 = { "_EmissionColor", "_EmissiveColor" };

        private class 材质缓存
        {
            public Material 材质;
            public Color 基础颜色;
            public Color 基础自发光;
            public bool 有颜色;
            public bool 有自发光;
        }

        private void Awake()
        {
            初始化缓存();
        }

        /// <summary>
        /// 初始化缓存（在指定渲染器数组设置完成后调用）
        /// </summary>
        public void 初始化缓存()
        {
            // Clearing first keeps a repeat call from adding duplicates, but a repeat call records
            // the current, possibly tinted, colours as the new base.
            _缓存列表.Clear();
            if (指定渲染器 == null) return;

            foreach (var rend in 指定渲染器)
            {
                if (rend == null) continue;
                foreach (var mat in rend.materials) // 使用 materials 触发实例化，记录基础状态
                {
                    if (mat == null) continue;
                    var cache = new 材质缓存 { 材质 = mat };

                    // 检测颜色属性
                    foreach (var 属性 in 颜色属性名)
                    {
                        if (mat.HasProperty(属性))
                        {
                            cache.有颜色 = true;
                            cache.基础颜色 = mat.GetColor(属性);
                            break;
                        }
                    }

                    // 检测自发光属性
                    foreach (var 属性 in 自发光属性名)
                    {
                        if (mat.HasProperty(属性))
                        {
                            cache.有自发光 = true;
                            cache.基础自发光 = mat.GetColor(属性);
                            // 启用自发光关键字（以防初始不是自发光状态）
                            mat.EnableKeyword("_EMISSION");
                            break;
                        }
                    }

                    _缓存列表.Add(cache);
                }
            }
            // Not reached when 指定渲染器 is null, so each later 设置颜色变化程度 call retries initialisation.
            _已初始化 = true;
        }

        /// <summary>
        /// 设置变化程度（带动画）
        /// </summary>
        /// <param name="程度">0~1，0=不变化，1=完全变成目标颜色</param>
        /// <param name="时间">过渡时间（秒），小于0时使用默认过渡时间</param>
        public void 设置颜色变化程度(float 程度, float 时间 = -1f)
        {
            if (!_已初始化) 初始化缓存();
            颜色变化程度 = Mathf.Clamp01(程度);
            // Any negative time, including the default -1, falls back to 过渡时间.
            if (时间 < 0) 时间 = 过渡时间;
            // 启动平滑过渡
            if (_当前协程 != null) StopCoroutine(_当前协程);
            _当前协程 = StartCoroutine(过渡协程(颜色变化程度, 时间));
        }

        private Coroutine _当前协程;

        /// <summary>
        /// 以当前变化程度开始过渡（带动画）
        /// </summary>
        public void 开始变化()
        {
            设置颜色变化程度(颜色变化程度, -1); // 复用当前值，使用默认过渡时间
        }

        /// <summary>
        /// 恢复原状（带动画）
        /// </summary>
        public void 恢复原状()
        {
            设置颜色变化程度(0f, -1);
        }

        private IEnumerator 过渡协程(float 目标程度, float 时间)
        {
            // 保存起始值
            var 起始值列表 = new List<(Color, Color)>();
            foreach (var cache in _缓存列表)
            {
                Color 起始颜色 = cache.基础颜色;
                if (cache.有颜色)
                {
                    foreach (var 属性 in 颜色属性名)
                    {
                        if (cache.材质.HasProperty(属性))
                        {
                            起始颜色 = cache.材质.GetColor(属性);
                            break;
                        }
                    }
                }
                Color 起始自发光 = cache.基础自发光;
                if (cache.有自发光)
                {
                    foreach (var 属性 in 自发光属性名)
                    {
                        if (cache.材质.HasProperty(属性))
                        {
                            起始自发光 = cache.材质.GetColor(属性);
                            break;
                        }
                    }
                }
                起始值列表.Add((起始颜色, 起始自发光));
            }

            float 计时 = 0f;
            // Guards the division below; with 0.0001 seconds the first frame's 插值 clamps to 1, so
            // the change lands at once.
            if (时间 <= 0) 时间 = 0.0001f;

            while (计时 < 时间)
            {
                计时 += Time.deltaTime;
                float 插值 = Mathf.Clamp01(计时 / 时间);
                // SmoothStep eases both ends: with 时间 1, after 0.25 s 插值 is 0.15625 and after 0.5
                // s it is 0.5.
                插值 = Mathf.SmoothStep(0f, 1f, 插值); // 平滑插值

                for (int i = 0; i < _缓存列表.Count; i++)
                {
                    var cache = _缓存列表[i];
                    // With a white base, target (1, 0.15, 0) and degree 0.1, the target colour is
                    // (1, 0.915, 0.9); degree 0 gives back the base.
                    var 目标混合颜色 = Color.Lerp(cache.基础颜色, 对应变化到颜色, 目标程度);
                    // The multiply scales alpha as well, so with the defaults the full emission
                    // target is (1.5, 0.15, 0, 1.5).
                    var 目标自发光 = Color.Lerp(cache.基础自发光, 发光颜色 * 最大发光强度, 目标程度);
                    应用(cache,
                        Color.Lerp(起始值列表[i].Item1, 目标混合颜色, 插值),
                        Color.Lerp(起始值列表[i].Item2, 目标自发光, 插值));
                }
                yield return null;
            }

            // 最终确保精确到达目标值
            for (int i = 0; i < _缓存列表.Count; i++)
            {
                var cache = _缓存列表[i];
                var 最终颜色 = Color.Lerp(cache.基础颜色, 对应变化到颜色, 目标程度);
                var 最终自发光 = Color.Lerp(cache.基础自发光, 发光颜色 * 最大发光强度, 目标程度);
                应用(cache, 最终颜色, 最终自发光);
            }
            // Cleared so the next call does not try to stop a finished coroutine.
            _当前协程 = null;
        }


        /// <summary>
        /// Writes only properties found at initialisation, using the same first-match name that was
        /// read.
        /// </summary>
        private void 应用(材质缓存 c, Color 颜色, Color 自发光)
        {
            if (c.有颜色)
            {
                foreach (var 属性 in 颜色属性名)
                    if (c.材质.HasProperty(属性))
                    {
                        c.材质.SetColor(属性, 颜色);
                        break;
                    }
            }
            if (c.有自发光)
            {
                foreach (var 属性 in 自发光属性名)
                    if (c.材质.HasProperty(属性))
                    {
                        c.材质.SetColor(属性, 自发光);
                        break;
                    }
            }
        }
    }
}
