/*
 * Static hub for the mod's content. Init reads an AssetBundle embedded in this assembly and
 * rebinds its materials' shaders. It then registers units, weapons, clothing, projectiles and
 * abilities from the bundle and appends the main unit to an existing faction. The bundle is kept
 * in modsb, so 合并音效库 can later pull SoundBank assets from it; that is why Init must run first. The
 * 添加单位到指定派系 overloads rebuild a faction's unit array, with optional dedup and cost sort.
 */
using Landfall.TABS;
using EvreTo.角色类;
using EvreTo.角色类.青铜石像23;
using EvreTo.角色类.青铜石像sdajf;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using youMod_Name.物品添加类;

namespace EvreTo
{
    //游戏加载模块的中枢层级文件
    public static class UManager
    {
        /// <summary>
        /// unity资源包
        /// </summary>
        public static AssetBundle modsb;
        /// <summary>
        /// Appends rather than replaces. The main bank's existing categories come first, followed
        /// by each bundle bank's categories in load order. No duplicate check is made, so a second
        /// call adds the same categories again.
        /// </summary>
        public static void 合并音效库()
        {
            // 1. 获取 SoundPlayer 服务
            var soundPlayer = ServiceLocator.GetService<SoundPlayer>();
            if (soundPlayer == null)
            {
                Debug.LogError("无法获取SoundPlayer服务");
                return;
            }

            // 2. 获取当前的 SoundBank（主SoundBank）
            var mainSoundBank = soundPlayer.soundBank;
            if (mainSoundBank == null)
            {
                Debug.LogError("SoundPlayer中的soundBank为空");
                return;
            }

            // 3. 从AssetBundle加载所有SoundBank（这里假设资源包中还包含其他SoundBank）
            var allSoundBanks = modsb.LoadAllAssets<SoundBank>();
            // Each early return above and here leaves the main bank's Categories untouched.
            if (allSoundBanks == null || allSoundBanks.Length == 0)
            {
                Debug.LogWarning("主AssetBundle中没有找到任何SoundBank");
                return;
            }

            // 4. 合并当前SoundBank的Categories和其他SoundBank的Categories
            var currentCategories = mainSoundBank.Categories?.ToList() ?? new List<SoundBankCategory>();

            foreach (var bank in allSoundBanks)
            {
                if (bank != null && bank.Categories != null)
                {
                    currentCategories.AddRange(bank.Categories);
                    Debug.Log($"已合并SoundBank: {bank.name}, 类别数: {bank.Categories.Length}");
                }
                else if (bank == null)
                {
                    Debug.LogWarning("遇到空的SoundBank引用，已跳过");
                }
                else
                {
                    Debug.LogWarning($"SoundBank {bank.name} 的Categories为空");
                }
            }

            // 5. 更新主SoundBank的Categories为合并后的数组
            mainSoundBank.Categories = currentCategories.ToArray();
            Debug.Log($"SoundBank合并完成，总类别数: {currentCategories.Count}");
        }
        /// <summary>
        /// Every later reader of modsb depends on this running first. The loaded bundle is also
        /// used directly through the local sb.
        /// </summary>
        public static void Init()
        {
            var asm = Assembly.GetExecutingAssembly();
            // Reads the bundle from a resource embedded in this assembly; the stream goes straight
            // to LoadFromStream.
            Stream ste = asm.GetManifestResourceStream("EvreTo.sdfsasefds");
            AssetBundle sb = AssetBundle.LoadFromStream(ste);
            modsb = sb;
            Material[] mats = sb.LoadAllAssets<Material>();
            if (mats.Length != 0)
            {
                for (int j = 0; j < mats.Length; j++)
                {
                    // The test uses Unity's overloaded bool conversion, so destroyed material
                    // references are skipped as well.
                    if (mats[j])
                    {
                        // Replaces each material's shader with whatever Shader.Find returns for
                        // the same shader name in the running game.
                        mats[j].shader = Shader.Find(mats[j].shader.name);
                    }
                }
            }


            // Returns the blueprint that the assignments below configure: base model, stats,
            // weapons, mass, cost, unlock key and sounds.
            UnitBlueprint 古铜巨像 = 游戏内容工具.复制单位(
                "UNIT_GUTONGLONGKUILUI",
                icon: sb.LoadAsset<Sprite>("古铜龙傀儡icon"),//复制时可以直接添加图标，或者注册完成后添加
                guid: new DatabaseID(-5, 6586743));

            GameObject 青铜石像模型 = 游戏内容工具.注册单位Base(sb.LoadAsset<GameObject>("石龙模型qedfds"));

            UnitBlueprint 火蝠 = 游戏内容工具.复制单位("火焰士兵", guid: new DatabaseID(-5,6452382));

            // The spawner component inside the colossus model gets 火蝠 as the blueprint it spawns.
            // 红色冲击波 below is wired to 火蝠 the same way.
            青铜石像模型.GetComponentInChildren<周围随机位置生成单位>().单位蓝图 = 火蝠;

            火蝠.UnitBase = 游戏内容工具.注册单位Base(sb.LoadAsset<GameObject>("火焰小兵模型kdfj"));

            古铜巨像.UnitBase = 青铜石像模型;
            古铜巨像.stepMultiplier = 4;
            古铜巨像.movementSpeedMuiltiplier = 0.8f;
            // Size is four times and movement speed 0.8 times the base, with health set to 9500.
            古铜巨像.sizeMultiplier = 4f;
            古铜巨像.animationMultiplier = 1f;
            古铜巨像.health = 9500f;
            GameObject 古铜大刀 = 游戏内容工具.注册武器(sb.LoadAsset<GameObject>("古铜大刀sdfasd"));
            古铜大刀.AddComponent<迅速绑定武器>();
            GameObject 古铜盾牌 = 游戏内容工具.注册武器(sb.LoadAsset<GameObject>("古铜盾牌fsdsdf"));
            古铜盾牌.AddComponent<迅速绑定武器>();
            古铜巨像.RightWeapon = 古铜大刀;
            古铜巨像.LeftWeapon = 古铜盾牌;
            古铜巨像.massMultiplier = 10f;
            // forceCost is unsigned, hence the u suffix on 13000.
            古铜巨像.forceCost = 13000u;
            古铜巨像.Entity.SetUnlockKey("QINGLONG_SHIXIANG");
            // Both attack sound arguments use the same entry, with a volume-like factor of 1. Only
            // the footstep key differs between the two units.
            古铜巨像.SetUnitSounds("Misc Attack Vocals/Crow", "Misc Attack Vocals/Crow", 1f, "Footsteps/IceGiant");
            火蝠.SetUnitSounds("Misc Attack Vocals/Crow", "Misc Attack Vocals/Crow", 1f, "Footsteps/Minotaur");
            // Prefabs registered through 注册创建游戏对象自动id分配 get their ids from that helper. In
            // contrast, the abilities below pass explicit DatabaseID values.
            var 服饰1 = 便携添加工具.注册创建游戏对象自动id分配(
          sb.LoadAsset<GameObject>("青铜龙象服饰_ring圆环"), 便携添加工具.对象类.服饰);

            var 服饰2 = 便携添加工具.注册创建游戏对象自动id分配(
          sb.LoadAsset<GameObject>("青铜龙象服饰_小腿护甲"), 便携添加工具.对象类.服饰);

            var 服饰3 = 便携添加工具.注册创建游戏对象自动id分配(
          sb.LoadAsset<GameObject>("青铜龙象服饰_护腿"), 便携添加工具.对象类.服饰);

            var 服饰4 = 便携添加工具.注册创建游戏对象自动id分配(
          sb.LoadAsset<GameObject>("青铜龙象服饰_肩甲"), 便携添加工具.对象类.服饰);

            var 服饰5 = 便携添加工具.注册创建游戏对象自动id分配(
          sb.LoadAsset<GameObject>("青铜龙象服饰_胸甲"), 便携添加工具.对象类.服饰);

            var 服饰6 = 便携添加工具.注册创建游戏对象自动id分配(
         sb.LoadAsset<GameObject>("青铜龙象服饰_裙甲"), 便携添加工具.对象类.服饰);


            GameObject 火焰箭矢 = 便携添加工具.注册创建游戏对象自动id分配(sb.LoadAsset<GameObject>("火焰箭矢sdcg"), 便携添加工具.对象类.抛射物);

            GameObject[] 临时集合填充 = sb.LoadAllAssets<GameObject>();

            // Explicit ability ids run consecutively from 52033422 to 52033426 in the -3 range. A
            // new entry here needs an id that none of these already use.
            var 技能1 = 游戏内容工具.注册能力(懒得发字典添加物品类.Instance.创建物品("大型剑雨", sb.LoadAsset<GameObject>("大型剑雨sdf"), new DatabaseID(-3, 52033422),
                        ger: null));
            var 技能2 = 游戏内容工具.注册能力(懒得发字典添加物品类.Instance.创建物品("激光吐息", sb.LoadAsset<GameObject>("激光吐息sdasd"), new DatabaseID(-3, 52033423),
                ger: null));
            var 技能3 = 便携添加工具.注册创建游戏对象自动id分配(sb.LoadAsset<GameObject>("火焰吐息_青铜石像"), 便携添加工具.对象类.技能);

            var 技能4 = 游戏内容工具.注册能力(懒得发字典添加物品类.Instance.创建物品("熔渣凝聚", sb.LoadAsset<GameObject>("熔渣凝聚akfd"), new DatabaseID(-3, 52033424),
                       ger: null));
            var 技能5 = 游戏内容工具.注册能力(懒得发字典添加物品类.Instance.创建物品("白色冲击波", sb.LoadAsset<GameObject>("白色冲击波45f"), new DatabaseID(-3, 52033425),
                        ger: null));
            var 红色冲击波 = 游戏内容工具.注册能力(懒得发字典添加物品类.Instance.创建物品("红色冲击波", sb.LoadAsset<GameObject>("红色冲击波45fdsd"), new DatabaseID(-3, 52033426),
                    ger: null));
            红色冲击波.GetComponentInChildren<周围随机位置生成单位>().单位蓝图 = 火蝠;

            var 技能6 = 便携添加工具.注册创建游戏对象自动id分配(sb.LoadAsset<GameObject>("纯粹火焰吐息"), 便携添加工具.对象类.技能);

            火蝠.RightWeapon = 便携添加工具.注册创建游戏对象自动id分配(sb.LoadAsset<GameObject>("火焰大刀2343"), 便携添加工具.对象类.武器);


            // Looks up an existing faction by its DatabaseID. The call below uses the default
            // flags, so the faction is neither sorted nor deduplicated.
            Faction 青铜龙派系 = 游戏内容工具.获取原版派系(new DatabaseID(-1, 874593522));

            添加单位到指定派系(古铜巨像, 青铜龙派系);
        }
        /// <summary>
        /// Builds a fresh list of the faction's current units followed by the given ones, and
        /// assigns the result back to Units as a new array. Because existing units come first, they
        /// keep their positions unless sorting is requested.
        /// </summary>
        public static void 添加单位到指定派系(UnitBlueprint[] 指定的所有单位, Faction 指定派系,
             bool 自动排序 = false,bool 去重=false)
        {
            // Null or empty input returns before the faction is read or changed.
            if (指定的所有单位 == null || 指定的所有单位.Length == 0) return;

            List<UnitBlueprint> 完整单位列表 = new List<UnitBlueprint>();

            // 1. 添加派系已有单位
            if (指定派系.Units != null)
            {
                完整单位列表.AddRange(指定派系.Units);
            }

            // 2. 添加新单位
            完整单位列表.AddRange(指定的所有单位);

            // 3. 去重（如果需要）
            if (去重)
            {
                // Drops entries with no Entity and keeps the first blueprint per GUID, so an
                // existing faction unit wins over a new one with the same GUID. For example,
                // existing [A(id1), B(id2)] plus new [A2(id1), C(no Entity)] gives [A, B].
                完整单位列表 = 完整单位列表
                    .Where(unit => unit?.Entity != null)
                    .GroupBy(unit => unit.Entity.GUID)
                    .Select(group => group.First())
                    .ToList();
            }

            // 4. 排序（如果需要）
            if (自动排序)
            {
                // Orders by GetUnitCost(true) from cheapest to dearest. List.Sort is not stable,
                // so units of equal cost may change relative order.
                完整单位列表.Sort((unit1, unit2) =>
                    unit1.GetUnitCost(true).CompareTo(unit2.GetUnitCost(true)));
            }
            指定派系.Units = 完整单位列表.ToArray();
        }
        public static void 添加单位到指定派系(UnitBlueprint 指定单位, Faction 指定派系,
         bool 自动排序 = false, bool 去重 = false)
        {
            if (指定单位 == null) return;

            // Wraps the single unit in a one-element array and forwards both flags unchanged.
            添加单位到指定派系(new UnitBlueprint[] { 指定单位 }, 指定派系, 自动排序, 去重);
        }
        public static string mod名字 = "EvreTo";
    }

}
