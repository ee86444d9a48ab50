/*
 * Warhead that plays a hit sound, then spawns each configured area damage and area
 * damage-over-time payload, then the hit and extra effects, all at the projectile's position; it
 * reports no armour penetration and no HEAT through IWarhead.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using meldefen.Regiments.GFX;
using meldefen.Regiments.Platoons.Damage;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Audio;

namespace meldefen.Regiments.Projectiles.Warheads
{
  [CreateAssetMenu(menuName = "Gameplay/Warheads/AreaWarhead")]
  public class AreaWarhead : AbstractWarhead, IWarhead
  {
    public List<AreaDamageParameters> areaDamage = new List<AreaDamageParameters>();
    public List<AreaDOTParameters> areaDOTs = new List<AreaDOTParameters>();

    int IWarhead.APValue => 0;
    bool IWarhead.isHeat => false;

    public override void OnTargetReached(ProjectileCore projectile)
    {
      base.OnTargetReached(projectile);
      SpawnPayload(projectile);
      SpawnEffects(projectile);
    }

    protected virtual void SpawnEffects(ProjectileCore projectile)
    {
      if (!ShouldDrawEffects(projectile.position)) { return; }

      var rot = GetHitEffectRotation(projectile);
      var pos = projectile.position;
      if (hasHitEffect)
      {
        // The air-hit effect replaces hitEffect only when overrideAirHitEffect is set and the
        // target is in the air.
        PoolsManager.Instantiate(overrideAirHitEffect && projectile.assignment.isTargetInAir ? airHitEffect : hitEffect, pos, rot, parent: null);
      }
      SpawnExtraEffects(pos, rot);
    }

    protected virtual void SpawnPayload(ProjectileCore projectile)
    {
      // All area damage entries spawn before any DOT entry; empty lists spawn nothing, and SpawnAD
      // and SpawnADOT are virtual so subclasses can move the point.
      areaDamage.ForEach(ad => SpawnAD(ad, projectile));
      areaDOTs.ForEach(ad => SpawnADOT(ad, projectile));
    }

    protected virtual void SpawnAD(AreaDamageParameters adParameters, ProjectileCore projectile)
    {
      adParameters.SpawnAD(projectile.position, projectile);
    }

    protected virtual void SpawnADOT(AreaDOTParameters adParameters, ProjectileCore projectile)
    {
      adParameters.SpawnAD(projectile.position, projectile);
    }
  }
}
