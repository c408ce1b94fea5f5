// Stand-in for the game's units (not the game): Unit, DataHandler, HealthHandler, weapons, hands,
// effects and teams, with the targeting that the game's AI does each frame. Written from EvreTo's
// callers.
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Landfall.TABS;
using Landfall.TABS.AI;

namespace Landfall.TABS
{
    public enum Team { Red, Blue }
    public enum DamageType { Default }

    public class Unit : MonoBehaviour
    {
        public DataHandler data;
        public UnitAPI api;
        public UnitBlueprint unitBlueprint;
        public float m_AttackDistance = 3f;
        public float m_PreferedDistance = 2f;
        public Team Team => data.team;
        public WeaponHandler WeaponHandler => GetComponent<WeaponHandler>();

        /// <summary>As the game's AI: the nearest living enemy becomes the target.</summary>
        void Update()
        {
            if (data == null || data.Dead || data.mainRig == null) return;
            Vector3 p = data.mainRig.position;
            DataHandler 目标 = FindObjectsOfType<Unit>()
                .Where(u => u.data != null && !u.data.Dead && u.data.mainRig != null && u.Team != Team)
                .Select(u => u.data).OrderBy(d => Vector3.Distance(p, d.mainRig.position)).FirstOrDefault();
            data.targetData = 目标;
            data.targetMainRig = 目标?.mainRig;
            data.distanceToTarget = 目标 == null ? 0f : Vector3.Distance(p, 目标.mainRig.position);
            data.inRange = 目标 != null && data.distanceToTarget <= m_AttackDistance;
        }
    }

    public class RigidbodyHolder : MonoBehaviour
    {
        public Rigidbody[] AllRigs = new Rigidbody[0];
    }

    public class DataHandler : MonoBehaviour
    {
        public Team team;
        public float health, maxHealth;
        public bool Dead;
        public HealthHandler healthHandler;
        public Rigidbody mainRig;
        public RigidbodyHolder allRigs;
        public Transform rightHand, leftHand;
        public DataHandler targetData;
        public Rigidbody targetMainRig;
        public float distanceToTarget;
        public bool inRange;
        public float fallTime, cantFallForSeconds, immunityForSeconds, sinceGrounded;
        public float ragdollControl = 1f, muscleControl = 1f;
        public bool isGrounded;
        public Vector3 groundPosition;

        public void TouchGround(Vector3 position, Vector3 normal, Rigidbody rig)
        {
            isGrounded = true;
            sinceGrounded = 0f;
            groundPosition = position;
        }
    }

    public abstract class Damagable : MonoBehaviour
    {
        public abstract void TakeDamage(float damage, Vector3 direction, Unit damager, DamageType damageType);
    }

    public class HealthHandler : Damagable
    {
        /// <summary>Lowers health; the unit dies at 0. Not inlined, so that it stays patchable.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void TakeDamage(float damage, Vector3 direction, Unit damager, DamageType damageType)
        {
            DataHandler data = GetComponentInParent<DataHandler>();
            if (data == null || data.Dead) return;
            data.health -= damage;
            if (data.health <= 0f) data.Dead = true;
        }
    }

    public class Weapon : MonoBehaviour { }
    public class Holdable : MonoBehaviour { public bool held; }
    public class HandRight : MonoBehaviour { }
    public class HandLeft : MonoBehaviour { }

    public class WeaponHandler : MonoBehaviour
    {
        public Weapon rightWeapon, leftWeapon;
    }

    public class Balance : MonoBehaviour
    {
        public bool fallen;
        public void Fall() => fallen = true;
    }

    public class UnitEffectBase : MonoBehaviour
    {
        public virtual void DoEffect() { }
        public virtual void Ping() { }

        /// <summary>The effect of the same kind already on the target's unit, else null.</summary>
        public static UnitEffectBase AddEffectToTarget(GameObject target, UnitEffectBase effect)
        {
            Unit unit = target.GetComponentInParent<Unit>();
            if (unit == null) return null;
            return unit.GetComponentsInChildren<UnitEffectBase>().FirstOrDefault(e => e.GetType() == effect.GetType());
        }
    }
}

namespace Landfall.TABS.AI
{
    public class UnitAPI : MonoBehaviour { }
}

public class TeamHolder : MonoBehaviour
{
    public Team team;
    public GameObject spawner;

    /// <summary>Gives target the team of source: its TeamHolder, else its root unit's.</summary>
    public static void AddTeamHolder(GameObject target, GameObject source)
    {
        TeamHolder holder = target.GetComponent<TeamHolder>() ?? target.AddComponent<TeamHolder>();
        holder.spawner = source;
        TeamHolder from = source.GetComponentInParent<TeamHolder>();
        Unit unit = source.transform.root.GetComponent<Unit>();
        if (from != null && from != holder) holder.team = from.team;
        else if (unit != null) holder.team = unit.Team;
    }
}
