/*
 * Registers one unit-name translation in eight languages by writing into the game's private
 * Localizer table through reflection. 添加语言 passes a fixed key and a '#'-joined string to 语言添加.
 * That method validates the string, pairs each of its eight positions with a Localizer.Language,
 * and inserts the text into that language's inner dictionary. Every failure is logged and returns
 * early, and a key that already exists in a language is left unchanged.
 */
using System.Collections.Generic;
using System.Reflection;
using System;
using UnityEngine;

namespace EvreTo.物品添加类
{
    internal static class 多国语言部分
    {
        public static void 添加语言()
        {
// The string has seven '#' separators, which gives the eight parts the check below requires, in
// the order Chinese, English, Japanese, German, French, Russian, Spanish, Italian.
语言添加("UNIT_GUTONGLONGKUILUI", "古铜龙傀儡#Bronze Dragon Golem#青銅のドラゴンゴーレム#Bronzedrachen-Golem#Golem Dragon de Bronze#Бронзовый дракон-голем#Gólem de Dragón de Bronce#Golem Drago di Bronzo");
        }

        /// <summary>
        /// 添加语言翻译到游戏本地化系统
        /// </summary>
        /// <param name="key">翻译键（唯一标识）</param>
        /// <param name="trans">翻译内容，格式：中文#英文#日文#德文#法文#俄文#西班牙文#意大利文</param>
        public static void 语言添加(string key, string trans)
        {
            // 参数验证
            if (string.IsNullOrEmpty(key))
            {
                Debug.LogError("翻译键不能为空！");
                return;
            }
            
            if (string.IsNullOrEmpty(trans))
            {
                Debug.LogError("翻译内容不能为空！");
                return;
            }

            // 分割翻译内容，按#分割，移除空项
            string[] transArray = trans.Split(new string[] { "#" }, StringSplitOptions.RemoveEmptyEntries);
            
            // 验证分割后的结果
            if (transArray.Length != 8)
            {
                // Empty pieces are dropped before counting, so an empty slot such as 'a##b'
                // shortens the array and fails here rather than in the blank-entry loop below;
                // that loop only catches pieces made of whitespace.
                Debug.LogError($"翻译格式错误：需要8种语言，但只提供了{transArray.Length}种。" +
                    $"格式应为：中文#英文#日文#德文#法文#俄文#西班牙文#意大利文");
                return;
            }

            // 检查是否有空翻译
            for (int i = 0; i < transArray.Length; i++)
            {
                if (string.IsNullOrWhiteSpace(transArray[i]))
                {
                    string[] languageNames = { "中文", "英文", "日文", "德文", "法文", "俄文", "西班牙文", "意大利文" };
                    Debug.LogError($"第{i}个位置({languageNames[i]})的翻译内容为空！");
                    return;
                }
            }

            // The table is reached only through reflection, so a missing field, a different type
            // or any exception is logged rather than thrown to the caller.
            try
            {
                // 创建语言映射字典
                Dictionary<int, Localizer.Language> languageDict = new Dictionary<int, Localizer.Language>
                {
                    {0, Localizer.Language.Chinese},   // 中文
                    {1, Localizer.Language.English},   // 英文
                    {2, Localizer.Language.Japanese},  // 日文
                    {3, Localizer.Language.German},    // 德文
                    {4, Localizer.Language.French},    // 法文
                    {5, Localizer.Language.Russian},   // 俄文
                    {6, Localizer.Language.Spanish},   // 西班牙文
                    {7, Localizer.Language.Italian}    // 意大利文
                };

                // 使用反射访问私有的本地化字典
                FieldInfo localizationField = typeof(Localizer).GetField("m_localization", 
                    BindingFlags.NonPublic | BindingFlags.Static);
                
                if (localizationField == null)
                {
                    Debug.LogError("无法访问Localizer的m_localization字段！");
                    return;
                }

                var localization = localizationField.GetValue(null) as Dictionary<Localizer.Language, Dictionary<string, string>>;
                
                if (localization == null)
                {
                    Debug.LogError("本地化字典为空或类型不匹配！");
                    return;
                }

                // 验证所有语言是否存在于字典中
                foreach (var lang in languageDict.Values)
                {
                    // All eight languages are checked before anything is written, so a missing
                    // language stops the call before the key has been added to any of them.
                    if (!localization.ContainsKey(lang))
                    {
                        Debug.LogError($"本地化字典中缺少语言：{lang}");
                        return;
                    }
                }

                // 为每种语言添加翻译
                int addedCount = 0;
                // The map's keys run from 0 to 7, so indexing it with the loop counter pairs
                // position i of the split string with its language.
                for (int i = 0; i < languageDict.Count; i++)
                {
                    var lang = languageDict[i];
                    
                    // Existing entries are never overwritten: calling again with the same key and
                    // new text changes nothing and logs one warning per language.
                    if (!localization[lang].ContainsKey(key))
                    {
                        localization[lang].Add(key, transArray[i]);
                        addedCount++;
                    }
                    else
                    {
                        Debug.LogWarning($"语言{lang}中已存在键'{key}'，跳过添加");
                    }
                }

                // 将修改后的字典重新设置回去（虽然是引用类型，但这是为了安全）
                localizationField.SetValue(null, localization);

                // addedCount runs from 0 to 8; 8 means the key was new in every language, and 0
                // means it already existed in all of them.
                if (addedCount > 0)
                {
                    Debug.Log($"成功为{addedCount}种语言添加了翻译键：{key}");
                }
                else
                {
                    Debug.Log($"所有语言中都已存在键'{key}'，未添加任何新翻译");
                }
            }
            catch (Exception ex)
            {
                Debug.LogError($"添加翻译时发生错误：{ex.Message}\n{ex.StackTrace}");
            }
        }
    }
}
