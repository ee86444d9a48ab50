using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.Aircraft;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Platoons.Damage;
using meldefen.Regiments.Projectiles;
using UnityEngine;

namespace meldefen.Regiments
{
    /// <summary>
    /// A single area hit, applied immediately in the constructor; the object only holds the inputs
    /// and the totals that came back.
    /// </summary>
    public class AreaDamage
    {
        // data
        public AreaDamageParameters parameters { get; protected set; }

        //origin point of the effect
        public Vector3 impactPosition { get; protected set; }

        //commander who commanded the entity who created this area damage
        public Commander caller { get; protected set; }

        //platoon that created this area damage, null if no platoon created it
        public PlatoonCore linkedPlatoon { get; protected set; }

        //the projectile assignment that created this area damage, null if not created by a projectile
        public ProjectileAssignment assignment { get; protected set; }

        //begin returned data
        public DamageData totalDmgData { get; protected set; }
        /// <summary>
        /// Rolled once per impact, so every target in the radius shares the same base damage.
        /// </summary>
        public float damage { get; protected set; }
        public float suppression { get; protected set; }
        //end returned data

        public AreaDamage(AreaDamageParameters parameters, Vector3 impactPosition, ProjectileCore projectile)
        {
            this.parameters = parameters;
            this.impactPosition = impactPosition;
            // Requires projectile.assignment to be non-null; caller and shooter are both read from
            // it.
            this.caller = projectile.assignment.caller;
            this.linkedPlatoon = projectile.assignment.shooter;
            this.assignment = projectile.assignment;
            // Apply runs inside the constructor, so all fields must be set before it.
            Apply();
        }

        /// <summary>
        /// Used where no projectile exists, such as spawners and damage-over-time pulses;
        /// assignment stays null, so no damage data is pushed back.
        /// </summary>
        public AreaDamage(AreaDamageParameters parameters, Vector3 impactPosition, Commander caller, PlatoonCore linkedPlatoon = null)
        {
            this.parameters = parameters;
            this.impactPosition = impactPosition;
            this.caller = caller;
            this.linkedPlatoon = linkedPlatoon;
            Apply();
        }

        /// <summary>
        /// One sphere query covers the larger of the two radii, then each pass filters by its own
        /// radius.
        /// </summary>
        protected void Apply()
        {
            totalDmgData = DamageData.zero;

            //dmg is reduced if it comes from a direct-fire source and the DIRECT_FIRE_DMG_MOD is < 1, and vice versa.
            damage = parameters.damage.randomValue * (parameters.buffByIndirectGlobalMod ? GLOBALOVERRIDES.INDIR_DAMAGE_MOD : GLOBALOVERRIDES.DIR_DAMAGE_MOD);
            // This is the unscaled value; AddSuppression reads parameters.suppressionValue
            // directly, not this property.
            suppression = parameters.suppressionValue;
            // Only layer 8 is queried.
            LayerMask areaDamageLayers = GLOBALS.LAYER_UNIT_ACTIVE_BIT_MASK;
            float maximumRadius = Mathf.Max(parameters.damageRadius, parameters.suppressionRadius);
            Collider[] affectedColliders = Physics.OverlapSphere(impactPosition, maximumRadius, areaDamageLayers);
            // Damage has to run before PostProcessDamageData, which reads the XP gathered in
            // totalDmgData.
            ApplyDamage(affectedColliders);
            ApplySuppression(affectedColliders);
            ApplyAffect(affectedColliders);

            PostProcessDamageData();
        }

        protected void PostProcessDamageData()
        {
            // Experience is only granted when a source platoon with an experience component
            // exists; commander-only sources give none.
            if (NullChecks.IsNotNull(linkedPlatoon) && NullChecks.IsNotNull(linkedPlatoon.experience))
            {
                //also have to give experience and TA Points because
                //projectiles at their end of lifespan always record damage (both to platoon health and to platoon kill count) to the source platoon
                //AoE abilities kind of violate this, so we add these systems here
                linkedPlatoon.experience.AddExperience(totalDmgData.gainedXP);
                linkedPlatoon.commander.TAPoints.ProcessXP(totalDmgData.gainedXP);
            }

            //all views of the damage include any additional damage at this point
            if (assignment != null) assignment.PushDamageData(totalDmgData);
        }

        /// <summary>
        /// Distance is strict less-than, so a collider exactly at damageRadius is skipped.
        /// </summary>
        protected void ApplyDamage(Collider[] affectedColliders)
        {
            var collidersWithinDamage = affectedColliders.Where(c => impactPosition.DistTo(c) < parameters.damageRadius);

            // Several colliders of one unit resolve to the same parent component; Distinct keeps
            // that unit from being hit once per collider.
            FindRelevantComponentsOnColliders<IDamageable>(collidersWithinDamage)
                .Distinct()
                .ForEach(e => AddDamage(e));
        }

        protected void ApplySuppression(Collider[] affectedColliders)
        {
            var collidersWithinSuppression = affectedColliders.Where(c => impactPosition.DistTo(c) < parameters.suppressionRadius);

            FindRelevantComponentsOnColliders<ISuppressable>(collidersWithinSuppression)
                .Distinct()
                .ForEach(e => AddSuppression(e));
        }

        protected void ApplyAffect(Collider[] affectedColliders)
        {
            // Affects use damageRadius, not suppressionRadius.
            var collidersWithinEffect = affectedColliders.Where(c => impactPosition.DistTo(c) < parameters.damageRadius);

            FindRelevantComponentsOnColliders<IAffectable>(collidersWithinEffect)
                .Distinct()
                .ForEach(t => AffectPlatoon(t));
        }

        /// <summary>
        /// Looks for the component on the collider or its parents; colliders without one are
        /// dropped.
        /// </summary>
        protected List<T> FindRelevantComponentsOnColliders<T>(IEnumerable<Collider> colliders) where T : class
        {
            var targetComponents = new List<T>();

            foreach (var aCollider in colliders)
            {
                var component = aCollider.gameObject.GetComponentInParent<T>();
                // Air units are filtered out before the null check unless affectAir is set.
                if (!parameters.affectAir && component is AirUnitCore) continue;

                if (NullChecks.IsNotNull(component)) targetComponents.Add(component);
            }

            return targetComponents;
        }

        protected void AddDamage(IDamageable target)
        {
            // Friend or foe is judged against caller.side, so caller must not be null.
            bool validDmg = (parameters.affectsFriend && target.side == caller.side || parameters.affectsFoe && target.side != caller.side);
            if (validDmg) totalDmgData += target.ReceiveAreaDamage(this, impactPosition);
        }

        protected void AddSuppression(ISuppressable target)
        {
            bool validSuppression = (parameters.affectsFriend && target.side == caller.side || parameters.affectsFoe && target.side != caller.side);
            if (validSuppression) target.ReceiveSuppression(parameters.suppressionValue);
        }

        protected void AffectPlatoon(IAffectable target)
        {
            bool validAffect = (parameters.affectsFriend && target.side == caller.side || parameters.affectsFoe && target.side != caller.side);
            // Affects are added with infinite duration, so removing them is left to the receiver.
            if (validAffect) parameters.affectsList.ForEach(affect => target.AddAffect(affect, Mathf.Infinity));
        }
    }
}
