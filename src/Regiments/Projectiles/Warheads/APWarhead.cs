/*
 * Direct warhead with separate penetration and miss visuals and its own penetration sounds.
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
  [CreateAssetMenu(menuName = "Gameplay/Warheads/APWarhead")]
  public class APWarhead : DirectWarhead, IWarhead
  {
    public GameObject penetrateEffect;
    public List<SoundParameters> penetrateSounds;
    public GameObject missEffect;

    /// <summary>
    /// Reports the isHeat field through IWarhead.
    /// </summary>
    bool IWarhead.isHeat { get => isHeat; }

    /// <summary>
    /// Does not call the base OnTargetReached, so only one sound plays: penetrateSounds when the
    /// hit did any damage, hitSounds otherwise.
    /// </summary>
    public override void OnTargetReached(ProjectileCore projectile)
    {
      var dmgData = DoDamage(projectile);
      PostProcessDamageData(projectile, dmgData);
      SpawnEffects(projectile, dmgData);

      if (dmgData.damage > 0f) { PlaySoundEffects(penetrateSounds, projectile.position); }
      else { PlaySoundEffects(hitSounds, projectile.position); }
    }

    protected override GameObject SelectEffectPrefab(ProjectileCore projectile, DamageData dmgData)
    {
      // Misses use the air-hit effect for airborne targets when overrideAirHitEffect is set, else
      // missEffect; hits choose by didPenetrate, which can differ from the damage test used for
      // sound.
      if (!projectile.isHit)
      {
        if (overrideAirHitEffect && projectile.assignment.isTargetInAir) { return airHitEffect; }
        else { return missEffect; }
      }

      if (dmgData.didPenetrate) { return penetrateEffect; }
      else { return hitEffect; }
    }
  }
}
