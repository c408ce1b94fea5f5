// Stand-in for the game's content (not the game): database IDs, unit blueprints that spawn live
// units, factions, the content database with its private dictionaries and the game's own content
// put in place at boot, the localizer tables, the service locator and the sound player.
using System;
using System.Collections.Generic;
using UnityEngine;
using Landfall.TABS;
using Landfall.TABS.AI;

namespace Landfall.TABS
{
    public struct DatabaseID : IEquatable<DatabaseID>
    {
        public int ModID { get; }
        public int ID { get; }
        public DatabaseID(int modID, int id) { ModID = modID; ID = id; }
        public bool Equals(DatabaseID o) => ModID == o.ModID && ID == o.ID;
        public override bool Equals(object o) => o is DatabaseID d && Equals(d);
        public override int GetHashCode() => ModID * 397 ^ ID;
        public static bool operator ==(DatabaseID a, DatabaseID b) => a.Equals(b);
        public static bool operator !=(DatabaseID a, DatabaseID b) => !a.Equals(b);
        public override string ToString() => $"({ModID}, {ID})";
    }

    [Serializable]
    public class DatabaseEntity
    {
        public DatabaseID GUID;
        public string Name;
        public Sprite SpriteIcon;
        public string UnlockKey;
        public void SetUnlockKey(string key) => UnlockKey = key;
    }

    public class Faction : ScriptableObject
    {
        public DatabaseEntity Entity = new DatabaseEntity();
        public UnitBlueprint[] Units = new UnitBlueprint[0];
    }

    public class UnitBlueprint : ScriptableObject
    {
        /// <summary>The layer of units' colliders.</summary>
        public const int UnitLayer = 8;
        public DatabaseEntity Entity = new DatabaseEntity();
        public GameObject UnitBase;
        public GameObject RightWeapon, LeftWeapon;
        public float health = 100f;
        public uint forceCost = 100u;
        public float sizeMultiplier = 1f, massMultiplier = 1f, stepMultiplier = 1f, movementSpeedMuiltiplier = 1f, animationMultiplier = 1f;
        public string vocalRef, deathRef, footRef;
        public float voicePitch = 1f;

        public int GetUnitCost(bool includeItems = true) => (int)forceCost;

        public void SetUnitSounds(string vocal, string death, float pitch, string footsteps)
        {
            vocalRef = vocal; deathRef = death; voicePitch = pitch; footRef = footsteps;
        }

        /// <summary>A live unit: the unit base as its root with the game's unit parts, health from the
        /// blueprint, the weapons at the hands.</summary>
        public GameObject Spawn(Vector3 position, Quaternion rotation, Team team, float scale)
        {
            GameObject root = Instantiate(UnitBase, position, rotation);
            root.transform.localScale = Vector3.one * sizeMultiplier * scale;
            var hip = new GameObject("Hip") { layer = UnitLayer };
            hip.transform.SetParent(root.transform, false);
            hip.transform.localPosition = Vector3.up;
            Rigidbody rig = hip.AddComponent<Rigidbody>();
            rig.mass = massMultiplier;
            hip.AddComponent<BoxCollider>();
            Transform 手(string n, float x)
            {
                var h = new GameObject(n).transform;
                h.SetParent(root.transform, false);
                h.localPosition = new Vector3(x, 1f, 0.5f);
                return h;
            }
            DataHandler data = root.AddComponent<DataHandler>();
            data.team = team;
            data.maxHealth = data.health = health;
            data.mainRig = rig;
            data.allRigs = root.AddComponent<RigidbodyHolder>();
            data.allRigs.AllRigs = new[] { rig };
            data.rightHand = 手("HandRight", 0.5f);
            data.leftHand = 手("HandLeft", -0.5f);
            data.healthHandler = root.AddComponent<HealthHandler>();
            WeaponHandler weapons = root.AddComponent<WeaponHandler>();
            weapons.rightWeapon = 拿(RightWeapon, data.rightHand);
            weapons.leftWeapon = 拿(LeftWeapon, data.leftHand);
            Unit unit = root.AddComponent<Unit>();
            unit.data = data;
            unit.unitBlueprint = this;
            unit.api = root.AddComponent<UnitAPI>();
            return root;
        }

        static Weapon 拿(GameObject prefab, Transform hand)
        {
            if (prefab == null) return null;
            GameObject w = Instantiate(prefab, hand.position, hand.rotation);
            w.transform.SetParent(hand.root);
            return w.GetComponent<Weapon>();
        }
    }

    /// <summary>The game's content by DatabaseID, in private dictionaries, with the game's own content
    /// put in place as the game does at boot.</summary>
    public class LandfallContentDatabase
    {
        Dictionary<DatabaseID, UnitBlueprint> m_unitBlueprints = new Dictionary<DatabaseID, UnitBlueprint>();
        Dictionary<DatabaseID, Faction> m_factions = new Dictionary<DatabaseID, Faction>();
        Dictionary<DatabaseID, GameObject> m_unitBases = new Dictionary<DatabaseID, GameObject>();
        Dictionary<DatabaseID, GameObject> m_weapons = new Dictionary<DatabaseID, GameObject>();
        Dictionary<DatabaseID, GameObject> m_abilities = new Dictionary<DatabaseID, GameObject>();
        Dictionary<DatabaseID, GameObject> m_characterProps = new Dictionary<DatabaseID, GameObject>();
        Dictionary<DatabaseID, GameObject> m_projectiles = new Dictionary<DatabaseID, GameObject>();

        public LandfallContentDatabase()
        {
            GameObject 预制(string n) => StandInEngine.MakePrefab(new GameObject(n));
            GameObject unitBase = 预制("Game Unit Base"), sword = 预制("Game Sword"), ability = 预制("Game Ability");
            sword.AddComponent<Weapon>();
            sword.AddComponent<Holdable>();
            var soldier = ScriptableObject.CreateInstance<UnitBlueprint>();
            soldier.name = "UNIT_GAME_SOLDIER";
            soldier.Entity = new DatabaseEntity { GUID = new DatabaseID(-1, 1000), Name = soldier.name };
            soldier.UnitBase = unitBase;
            soldier.RightWeapon = sword;
            var faction = ScriptableObject.CreateInstance<Faction>();
            faction.name = "FACTION_GAME";
            faction.Entity = new DatabaseEntity { GUID = new DatabaseID(-1, 874593522), Name = faction.name };
            faction.Units = new[] { soldier };
            m_unitBlueprints[soldier.Entity.GUID] = soldier;
            m_factions[faction.Entity.GUID] = faction;
            m_unitBases[new DatabaseID(-1, 1001)] = unitBase;
            m_weapons[new DatabaseID(-1, 1002)] = sword;
            m_abilities[new DatabaseID(-1, 1003)] = ability;
        }
    }
}

namespace DM
{
    public class ContentDatabase
    {
        static ContentDatabase 实例;
        public static ContentDatabase Instance() => 实例 ?? (实例 = new ContentDatabase());
        public LandfallContentDatabase LandfallContentDatabase { get; } = new LandfallContentDatabase();
        public AssetLoader AssetLoader { get; } = new AssetLoader();
    }

    public class AssetLoader
    {
        Dictionary<DatabaseID, UnityEngine.Object> m_nonStreamableAssets = new Dictionary<DatabaseID, UnityEngine.Object>();
    }
}

public class Localizer
{
    public enum Language { English, Chinese, Japanese, German, French, Russian, Spanish, Italian }

    static Dictionary<Language, Dictionary<string, string>> m_localization = 建表();

    static Dictionary<Language, Dictionary<string, string>> 建表()
    {
        var tables = new Dictionary<Language, Dictionary<string, string>>();
        foreach (Language l in Enum.GetValues(typeof(Language))) tables[l] = new Dictionary<string, string>();
        return tables;
    }

    /// <summary>The text of key in that language; the key itself where there is none.</summary>
    public static string GetText(string key, Language language) =>
        m_localization[language].TryGetValue(key, out string text) ? text : key;
}

public interface ISaveLoaderService { }

/// <summary>The game's save loader, one of the services the locator serves.</summary>
public class SaveLoaderService : MonoBehaviour, ISaveLoaderService { }

/// <summary>A scene object; the services are components on it.</summary>
public class ServiceLocator : MonoBehaviour
{
    public static T GetService<T>() where T : class
    {
        ServiceLocator locator = FindObjectOfType<ServiceLocator>();
        return locator == null ? null : locator.GetComponentInChildren<T>();
    }
}

public class SoundPlayer : MonoBehaviour
{
    public SoundBank soundBank;
}

public class SoundBank : ScriptableObject
{
    public SoundBankCategory[] Categories = new SoundBankCategory[0];
}

[Serializable]
public class SoundBankCategory
{
    public string categoryName;
    public SoundBankCategory() { }
    public SoundBankCategory(string name) { categoryName = name; }
}
