/*
 * Area warhead that spawns an airburst effect at the projectile, then, after an optional delay,
 * runs the area sound, payload and hit effects at the projectile's initial target position
 * instead.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using meldefen.Regiments.GFX;
using meldefen.Regiments.Platoons.Damage;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.Projectiles.Warheads
{
  [CreateAssetMenu(menuName = "Gameplay/Warheads/AirburstWarhead")]
  public class AirburstWarhead : AreaWarhead, IWarhead
  {
    public GameObject airburstEffect;
    public float hitEffectDelay = 0.5f;

    public override void OnTargetReached(ProjectileCore projectile)
    {
      if (airburstEffect)
      {
        PoolsManager.Instantiate(airburstEffect, projectile.position, projectile.rotation._Y(), parent:null);
      }
      if (hitEffectDelay > 0f)
      {
        // With hitEffectDelay 0.5 the area step runs half a second after the airburst; the
        // projectile is checked for null when the timer fires, and the timer's handlers are
        // cleared only after a run.
        var delayTimer = TimerManager.active.GetTimer(hitEffectDelay);
        delayTimer.Start();
        delayTimer.TimerElapsed_Tgtd += (MBTimer timer) => {
          if (projectile.IsNotNull())
          {
            base.OnTargetReached(projectile);
            timer.ClearEvents();
          }
        };
      }
      else
      {
        base.OnTargetReached(projectile);
      }
    }

    protected override void SpawnAD(AreaDamageParameters adParameters, ProjectileCore projectile)
    {
      adParameters.SpawnAD(projectile.initialTargetPosition, projectile);
    }

    protected override void SpawnADOT(AreaDOTParameters adParameters, ProjectileCore projectile)
    {
      adParameters.SpawnAD(projectile.initialTargetPosition, projectile);
    }

    protected override void SpawnEffects(ProjectileCore projectile)
    {
      // The draw distance is measured from the current projectile position even though the effects
      // appear at the initial target position.
      if (!ShouldDrawEffects(projectile.position)) { return; }

      var rot = GetHitEffectRotation(projectile);
      PoolsManager.Instantiate(hitEffect, projectile.initialTargetPosition, rot, parent: null);

      SpawnExtraEffects(projectile.initialTargetPosition, rot);
    }

  }
}
