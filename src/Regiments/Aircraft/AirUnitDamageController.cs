/*
 * Tracks an aircraft's hit points and decides when it dies. Start sets HP from the parameters,
 * scaled by 1.8 under the high-lethality rule, so 100 becomes 180. Both damage entry points ignore
 * an already dead unit and funnel into ApplyDamage. They raise OnDied on the hit that brings HP to
 * zero, so the death event fires once.
 */
using meldefen.Regiments.Platoons.Damage;
using meldefen.Regiments.Projectiles;
using UnityEngine;

namespace meldefen.Regiments.Aircraft
{
    public class AirUnitDamageController : AirUnitBaseClass
    {
        private float HP, maxHP;

        public bool isDead
        {
            get; protected set;
        }

        void Start()
        {
            maxHP = HP = airUnitParams.hitPoints * (GameQueries.advRules.HighLethality ? 1.8f : 1);
        }

        public DamageData ReceiveAreaDamage(AreaDamage areaDamage, Vector3 impactPoint)
        {
            if (isDead)
                return DamageData.zero;

            float falloffMod = areaDamage.parameters.GetDmgFalloffMod(impactPoint.DistTo(transform.position));
            float dmg = areaDamage.damage * falloffMod;

            DamageData result = ApplyDamage(dmg, areaDamage.caller.side);

            if (isDead)
                events.OnDied(new AirUnitDeathEventData(core, null, areaDamage.caller));

            return result;
        }

        public DamageData ReceiveDamage(ProjectileAssignment assignment, DirectHitData hitData)
        {
            if (isDead)
                return DamageData.zero;

            DamageData result = ApplyDamage(hitData.damage, assignment.shooterSide);

            if (isDead)
                events.OnDied(new AirUnitDeathEventData(core, assignment.shooter, assignment.caller));

            return result;
        }

        private DamageData ApplyDamage(float receivedDmg, eSides attackerSide)
        {
            if (GLOBALOVERRIDES.UNIT_INVULNERABILITY)
                return DamageData.zero;

            DamageData damageData = new DamageData();
            // Clamping to the remaining HP makes HP land exactly on 0 and caps both the reported
            // damage and the XP: with 20 HP left, a hit of 50 counts as 20.
            float dmg = Mathf.Clamp(receivedDmg, 0, HP);
            damageData.damage = dmg;
            damageData.didPenetrate = true;
            // Same-side hits give no XP; otherwise a full kill is worth 40, so 30 damage against a
            // maxHP of 100 gives 12.
            damageData.gainedXP = attackerSide == core.side ? 0 : dmg / maxHP * 40;

            HP -= dmg;
            if (HP == 0)
                isDead = true;

            return damageData;
        }
    }
}
