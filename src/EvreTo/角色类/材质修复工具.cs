/*
 * Brightens the materials under a root object. It collects the distinct shared materials of every
 * non-particle renderer in the hierarchy. A material whose shader is Standard is replaced by a new
 * Standard material built from it, which is then swapped into every renderer slot that held the
 * old one. Any other material is edited in place: its shader is rebound by name and its color
 * scaled. Edits go to shared materials, so other objects using an in-place material also change,
 * and a second run scales colors again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace EvreTo.角色类
{
    /// <summary>
    /// 材质修复工具
    /// 解决 Standard / 油光 Shader 在游戏引擎中发白的问题
    /// </summary>
    public static class 材质修复工具
    {

        /// <summary>
        /// 对指定物体下的所有材质进行去发白修复
        /// </summary>
        /// <param name="物体">需要修复的根物体</param>
        /// <param name="明度">整体明度调整系数（<1 更暗，>1 更亮）</param>
        public static void 材质修复(GameObject 物体, float 明度 = 1.5f)
        {
            if (物体 == null)
            {
                Debug.LogWarning("材质修复：目标物体为 null。");
                return;
            }

            // Passing true includes inactive children, so disabled parts are fixed as well.
            Renderer[] 渲染器数组 = 物体.GetComponentsInChildren<Renderer>(true);

            // 收集所有材质（避免重复）
            List<Material> 材质列表 = new List<Material>();
            for (int i = 0; i < 渲染器数组.Length; i++)
            {
                Renderer rend = 渲染器数组[i];
                // Particle renderers are skipped here and in ApplyToRenderers alike.
                if (rend is ParticleSystemRenderer) continue;

                Material[] mats = rend.sharedMaterials;
                if (mats == null || mats.Length == 0) continue;

                for (int j = 0; j < mats.Length; j++)
                {
                    Material m = mats[j];
                    if (m == null) continue;
                    // The Contains check keeps first-seen order and makes sure each material is
                    // processed once. Without it, a material shared by several renderers would be
                    // brightened repeatedly.
                    if (!材质列表.Contains(m))
                        材质列表.Add(m);
                }
            }

            // 逐个材质处理
            for (int i = 0; i < 材质列表.Count; i++)
            {
                Material 旧材质 = 材质列表[i];

                if (IsStandardShader(旧材质.shader))
                {
                    // Standard / 油光材质 → 深拷贝为 Unity Standard (Opaque)
                    Material 新材质 = CreateStandardCopy(旧材质, 明度);
                    // Each replaced material triggers a fresh scan of the whole hierarchy to swap
                    // references.
                    ApplyToRenderers(物体, 旧材质, 新材质);
                }
                else
                {
                    // 通用材质 → 修复 Shader 并调亮颜色
                    修复普通材质(旧材质, 明度);
                }
            }
        }

        /// <summary>
        /// 判断是否为 Standard 或其变体（如油光材质）
        /// </summary>
        private static bool IsStandardShader(Shader shader)
        {
            // A null shader is not treated as Standard, so such a material takes the in-place
            // path, which itself skips shader rebinding when the shader is null.
            if (shader == null) return false;
            if (shader.name == "Standard") return true;
            Shader std = Shader.Find("Standard");
            return std != null && shader == std;
        }

        /// <summary>
        /// 将 Standard / 油光材质转换为安全的 Standard 副本
        /// </summary>
        private static Material CreateStandardCopy(Material 旧材质, float 明度)
        {
            Shader standard = Shader.Find("Standard");
            // Without a Standard shader, the old material is fixed in place and returned. The
            // caller's ApplyToRenderers then receives the same reference and does nothing.
            if (standard == null)
            {
                Debug.LogWarning("材质修复：找不到 Standard Shader，回退到原材质。");
                修复普通材质(旧材质, 明度);
                return 旧材质;
            }

            // The copy is a new asset built on Standard, so the old material itself is left
            // unmodified by this path.
            Material 新材质 = new Material(standard);
            新材质.name = 旧材质.name + " (Standard修复)";

            // 复制属性
            新材质.CopyPropertiesFromMaterial(旧材质);

            // 复制渲染设置
            新材质.renderQueue = 旧材质.renderQueue;
            // These render settings are copied alongside the properties and render queue.
            新材质.doubleSidedGI = 旧材质.doubleSidedGI;
            新材质.enableInstancing = 旧材质.enableInstancing;

            // 复制 Shader 关键字
            CopyShaderKeywords(旧材质, 新材质);

            // 复制主要贴图（以防丢失）
            CopyTextures(旧材质, 新材质);

            // 调整颜色亮度
            调整颜色亮度(新材质, 明度);

            return 新材质;
        }

        /// <summary>
        /// 复制 Shader 关键字
        /// </summary>
        private static void CopyShaderKeywords(Material 源, Material 目标)
        {
            string[] keys = 源.shaderKeywords;
            // An empty keyword list leaves the target's keywords as they are, instead of clearing
            // them.
            if (keys != null && keys.Length > 0)
            {
                目标.shaderKeywords = keys;
            }
        }

        /// <summary>
        /// 复制常见贴图属性
        /// </summary>
        private static void CopyTextures(Material 源, Material 目标)
        {
            Shader shader = 源.shader;
            // Walks the source shader's declared properties. Only texture properties present on
            // both materials are copied, so names the Standard shader lacks are skipped.
            int propCount = shader.GetPropertyCount();

            for (int i = 0; i < propCount; i++)
            {
                if (shader.GetPropertyType(i) == ShaderPropertyType.Texture)
                {
                    string propName = shader.GetPropertyName(i);
                    if (源.HasProperty(propName) && 目标.HasProperty(propName))
                    {
                        Texture tex = 源.GetTexture(propName);
                        if (tex != null)
                        {
                            目标.SetTexture(propName, tex);
                        }

                        // 复制 Tiling / Offset
                        Vector2 scale = 源.GetTextureScale(propName);
                        Vector2 offset = 源.GetTextureOffset(propName);
                        目标.SetTextureScale(propName, scale);
                        目标.SetTextureOffset(propName, offset);
                    }
                }
            }
        }

        /// <summary>
        /// 修复普通材质（重绑 Shader 并调亮颜色）
        /// </summary>
        private static void 修复普通材质(Material 材质, float 明度)
        {
            if (材质.shader != null)
            {
                // Rebinds to the shader Shader.Find returns for the same name in the running game.
                材质.shader = Shader.Find(材质.shader.name);
            }
            调整颜色亮度(材质, 明度);
        }

        /// <summary>
        /// 调整材质的颜色亮度
        /// </summary>
        public static void 调整颜色亮度(Material 材质, float 明度)
        {
            // Scales each RGB channel and clamps it to the range 0 to 1, keeping alpha. With 明度
            // 1.5, a color of (0.5, 0.8, 0.2, 1) becomes (0.75, 1, 0.3, 1). When a material has
            // both properties, only _Color is changed.
            if (材质.HasProperty("_Color"))
            {
                Color c = 材质.GetColor("_Color");
                Color newColor = new Color(
                    Mathf.Clamp01(c.r * 明度),
                    Mathf.Clamp01(c.g * 明度),
                    Mathf.Clamp01(c.b * 明度),
                    c.a
                );
                材质.SetColor("_Color", newColor);
            }
            else if (材质.HasProperty("_MainColor"))
            {
                // 一些老版本或第三方 Shader
                Color c = 材质.GetColor("_MainColor");
                Color newColor = new Color(
                    Mathf.Clamp01(c.r * 明度),
                    Mathf.Clamp01(c.g * 明度),
                    Mathf.Clamp01(c.b * 明度),
                    c.a
                );
                材质.SetColor("_MainColor", newColor);
            }
        }

        /// <summary>
        /// 将旧材质替换为新材质（遍历目标物体下所有图像对象）
        /// </summary>
        private static void ApplyToRenderers(GameObject 物体, Material 旧材质, Material 新材质)
        {
            // The same reference means there is nothing to swap, which covers the fallback in
            // CreateStandardCopy.
            if (旧材质 == 新材质) return;

            Renderer[] renderers = 物体.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renderers.Length; i++)
            {
                Renderer rend = renderers[i];
                if (rend is ParticleSystemRenderer) continue;

                // sharedMaterials returns an array copy, so edits only take effect once the array
                // is assigned back.
                Material[] mats = rend.sharedMaterials;
                if (mats == null || mats.Length == 0) continue;

                bool 有变化 = false;
                for (int j = 0; j < mats.Length; j++)
                {
                    if (mats[j] == 旧材质)
                    {
                        mats[j] = 新材质;
                        有变化 = true;
                    }
                }
                if (有变化)
                {
                    rend.sharedMaterials = mats;
                }
            }
        }
    }
}
