/*
 * Records who fired a projectile, at what, and with which projectile, before the projectile itself
 * is created. Each of the three constructors matches one kind of caller: a bare commander
 * (assignType NA), a tactical aid (TacAid) or a unit weapon system (Unit). Each one fills the
 * caller, side, target and projectile data, snapshots the individual target's position and
 * subtype, and derives alignHitsToGround from whether the target flies. PushDamageData forwards
 * damage results to whoever is subscribed to the static OnDamageDataReady event.
 */
using System;
using UnityEngine;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Units.WeaponSystems;
using meldefen.Regiments.Units;
using meldefen.Regiments.Platoons.Damage;
using meldefen.Regiments.TacAids;

namespace meldefen.Regiments.Projectiles
{
    /// <summary>    
    /// Data structure that's handled before the actual projectile is created;
    /// 
    /// This class binds a projectile exact trajectory and design doc with entities on a targeting scene that are interested in it.
    /// 
    /// It also contains information about the caller side, which is used to 
    /// bind the projectile with a specific commander.
    /// </summary>
    public class ProjectileAssignment
    {
        public eAssignType assignType { get; protected set; }

        // CALLERS
        public Commander caller { get; protected set; }

        public enum eAssignType { Unit, TacAid, NA }

        public AbstractTacAidController tacAid { get; protected set; }

        public PlatoonCore shooter { get; protected set; }
        public UnitCore indivShooter { get; protected set; }
        public WeaponSystemBase weaponSys { get; protected set; }        

        public eSides shooterSide { get; protected set; }

        // primarily for AA-Missiles so they can find out what type of a plane they're tracking
        public eIndivTargetSubtype indivSubtype { get; protected set; }

        public ITargetable target { get; protected set; }
        public IIndividualTarget individualTarget { get; protected set; }
        /// <summary>
        /// Copied when the assignment is created, so it does not follow the target afterwards.
        /// </summary>
        public Vector3 initialTargetPosition { get; protected set; }

        public bool alignHitsToGround { get; protected set; }
        /// <summary>
        /// Reads target, so it needs a target; the constructors use it only after target is
        /// assigned.
        /// </summary>
        public bool isTargetInAir => target.targetType == eTargetType.Helo || target.targetType == eTargetType.Aircraft;
        /// <summary>
        /// Reads shooter, which only the weapon-system constructor sets; for the other kinds
        /// shooter is null.
        /// </summary>
        public bool isShoorterInAir => shooter.targetType == eTargetType.Helo || shooter.targetType == eTargetType.Aircraft;

        public ProjectileCore projectile { get; protected set; }
        /// <summary>
        /// For commanders and tac aids this is the projectile's modified maximum range; for units
        /// it is the actual platoon-to-target distance at firing.
        /// </summary>
        public float initialRange { get; protected set; }

        // SUMMARY:        
        // No weapon sys => TacAid or commander projectile (aux commander)
        // + yes weapon sys => unit targeted

        public static event Action<ProjectileAssignment, DamageData> OnDamageDataReady;

        public ProjectileAssignment(Commander caller, ProjectileCore projectile, ITargetable newTarget, IIndividualTarget individualTarget)
        {
            assignType = eAssignType.NA;
            weaponSys = null;
            shooter = null;

            this.caller = caller;
            // The side comes from the commander, since there is no shooting platoon.
            shooterSide = caller.side;
            target = newTarget;
            this.individualTarget = individualTarget;
            initialTargetPosition = individualTarget.position;
            indivSubtype = this.individualTarget.subtype;

            this.projectile = projectile;
            initialRange = projectile.values.modMaxRange;
            
            // Ground-targeted shots (neither helo nor aircraft) align hits to the ground.
            alignHitsToGround = !isTargetInAir;
        }

        public ProjectileAssignment(AbstractTacAidController tacAid, ProjectileCore projectile, ITargetable newTarget, IIndividualTarget individualTarget)
        {                                
            assignType = eAssignType.TacAid;
            this.tacAid = tacAid;
            weaponSys = null;
            shooter = null;

            caller = tacAid.caller;
            // Both caller and side come from the tac aid's caller.
            shooterSide = tacAid.caller.side;

            target = newTarget;
            this.individualTarget = individualTarget;
            initialTargetPosition = individualTarget.position;
            indivSubtype = this.individualTarget.subtype;

            this.projectile = projectile;
            initialRange = projectile.values.modMaxRange;

            alignHitsToGround = !isTargetInAir;
        }

        public ProjectileAssignment(WeaponSystemBase weaponSys, ProjectileCore projectile, ITargetable newTarget, IIndividualTarget individualTarget)
        {                        
            assignType = eAssignType.Unit;
            this.weaponSys = weaponSys;
            shooter = weaponSys.platoon;
            indivShooter = weaponSys.unit;
            // The caller is the commander of the platoon that owns the weapon, and the side comes
            // from the platoon itself.
            caller = weaponSys.platoon.commander;
            shooterSide = shooter.side;

            target = newTarget;
            this.individualTarget = individualTarget;            
            initialTargetPosition = individualTarget.position;
            indivSubtype = this.individualTarget.subtype;

            this.projectile = projectile;
            // Uses the target's live position from GetPosition, which may differ from
            // individualTarget's position.
            initialRange = shooter.DistanceTo(newTarget.GetPosition());
            alignHitsToGround = !isTargetInAir;
        }

        public void PushDamageData(DamageData dmgData)
        {
            // Null results are dropped, so subscribers never receive null.
            if (dmgData == null)
            {
                return;
            }

            OnDamageDataReady?.Invoke(this, dmgData);
        }
    }
}
