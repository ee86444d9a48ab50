/*
 * An attack from a boid weapon. It builds from the weapon's spawner and starts in the Ready state.
 * It counts as emplaced only when the base rules pass and the boid is Active. On Init it turns
 * every boid in the squad toward the attack target.
 */
using UnityEngine;
namespace meldefen.Regiments.Units.WeaponSystems
{
    public class BoidWeaponAttack : WeaponAttackBase
    {
        protected BoidWeapon weapon;
        public BoidWeaponAttack(WeaponSystemBase weaponSys, AttackRequest request, BoidWeapon weapon)
        {
            this.weaponSys = weaponSys;
            this.request = request;
            this.weapon = weapon;
            spawner = weapon.spawner;
            state = eStates.Ready;

        }
        protected override bool IsEmplaced()
        {
            if (!base.IsEmplaced()) return false;
            if (!weapon.isBoidReady) return false;
            return true;
        }

        protected override void Init()
        {
            base.Init();
            // Faces the squad's first boidCount boids at the target, not only the boid that
            // carries this weapon.
            for (int i = 0; i < weaponSys.unit.squad.boidCount; i++)
            {
                weaponSys.unit.squad.boids[i].SetFaceTarget(request.target);
            }
        }

    }
}
