/*
 * Warhead that does no damage: it plays a hit sound and spawns the hit effect, or the air-hit
 * effect for airborne targets when overridden, plus extra effects, and reports no penetration or
 * HEAT through IWarhead.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using meldefen.Regiments.GFX;
using meldefen.Regiments.Platoons.Damage;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Audio;

namespace meldefen.Regiments.Projectiles.Warheads
{
  [CreateAssetMenu(menuName = "Gameplay/Warheads/EffectWarhead")]
  public class EffectWarhead : AbstractWarhead, IWarhead
  {
    int IWarhead.APValue => 0;
    bool IWarhead.isHeat => false;

    public override void OnTargetReached(ProjectileCore projectile)
    {
      base.OnTargetReached(projectile);
      SpawnEffects(projectile);
    }

    protected virtual void SpawnEffects(ProjectileCore projectile)
    {
      // Effects are skipped entirely when ShouldDrawEffects fails, including when no hitEffect is
      // set.
      if (!ShouldDrawEffects(projectile.position)) { return; }

      var rot = GetHitEffectRotation(projectile);
      var pos = projectile.position;
      PoolsManager.Instantiate(overrideAirHitEffect && projectile.assignment.isTargetInAir ? airHitEffect : hitEffect, pos, rot, parent:null);
      SpawnExtraEffects(pos, rot);
    }
  }
}
