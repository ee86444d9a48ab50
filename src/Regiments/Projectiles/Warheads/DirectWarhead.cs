/*
 * Warhead for direct hits: on arrival it plays a hit sound, damages and suppresses the target,
 * passes XP and kill reports to the shooter, pushes the damage data to the assignment, and spawns
 * effects. DoDamage builds a DirectHitData from armour penetration at the initial range, a facing
 * from spawn to current position and a rolled damage value; the returned DamageData then drives
 * PostProcessDamageData and SpawnEffects, both virtual so subclasses can change outcomes.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using meldefen.Regiments.GFX;
using meldefen.Regiments.Platoons.Damage;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Audio;

namespace meldefen.Regiments.Projectiles.Warheads
{
  [CreateAssetMenu(menuName = "Gameplay/Warheads/DirectWarhead")]
  public class DirectWarhead : AbstractWarhead, IWarhead
  {
    [Range(0, 30)]
    public int APValue;
    public bool isHeat;
    public bool GainAPWithRange;
    public float suppression;
    public float extraSuppressionVsArmor;
    [Range(0f, 1f)]
    public float bufferBypassFrac;

    [Space(5)]
    public bool rollForExtraDamage;
    [Range(0f, 1f)]
    public float extraDamageChance;
    public float maxExtraDamage;

    public float damage = 5f;

    int IWarhead.APValue => APValue;
    public string APtypeLocID
    {
      get
      {
        // Returns a localization key chosen by the isHeat field.
        if (isHeat) { return "LS_Weapon_HEAT"; }
        else { return "LS_Weapon_AP"; }
      }
    }

    bool IWarhead.isHeat => false;

    public override void OnTargetReached(ProjectileCore projectile)
    {
      base.OnTargetReached(projectile);
      var dmgData = DoDamage(projectile);
      PostProcessDamageData(projectile, dmgData);
      SpawnEffects(projectile, dmgData);
    }

    protected virtual DamageData DoDamage(ProjectileCore projectile)
    {
      var dmgData = DamageData.zero;
      var pAssignment = projectile.assignment;
      // Hits on a live target deal damage and suppress; misses on a live target only suppress as a
      // non-hit; with no target DamageData.zero comes back and nothing else happens.
      if (projectile.isHit && pAssignment.target.isNotNull())
      {
        var damageable = pAssignment.target as IDamageable;

        var AP = ProjectileQueries.APAtRange(projectile, this, pAssignment.initialRange);
        var facingDir = WPUtils.LookRotation(projectile.transform.position - projectile.spawnPosition); //not necessarily the shot's direction
        var hitData = new DirectHitData(AP, isHeat, GetDamage(pAssignment.target), bufferBypassFrac, facingDir);

        // Targets not implementing IDamageable take no damage and keep the zero data, so their
        // suppression counts as not penetrated.
        if (damageable.IsNotNull())
        {
          dmgData = damageable.ReceiveDamage(projectile.assignment, hitData);
        }

        ApplySuppression(pAssignment.target, dmgData.didPenetrate, projectile.isHit);
      }
      else if (pAssignment.target.isNotNull())
      {
        ApplySuppression(pAssignment.target, didPen: false, isHit: false);
      }
      return dmgData;
    }

    protected virtual void PostProcessDamageData(ProjectileCore projectile, DamageData dmgData)
    {
      var pAssignment = projectile.assignment;

      if (pAssignment.shooter.IsNotNull() && pAssignment.shooter.experience.IsNotNull())
      {
        pAssignment.shooter.experience.AddExperience(dmgData.gainedXP);
        pAssignment.shooter.commander.TAPoints.ProcessXP(dmgData.gainedXP);

        var targetPlatoon = pAssignment.target as PlatoonCore;
        bool isRetreating = targetPlatoon != null && targetPlatoon.isRetreating;

        // A voice report needs more than one kill and a target that is not a retreating platoon; a
        // single kill gives none.
        if (dmgData.killCount > 1 && !isRetreating)
        {
          VoiceReportsManager.active.AddVoiceReport(eVoiceReportTypes.EnemyKilled, pAssignment.shooter.commander, pAssignment.shooter.voiceNationality);
        }
      }

      if (pAssignment != null) { pAssignment.PushDamageData(dmgData); }
    }

    protected virtual void SpawnEffects(ProjectileCore projectile, DamageData dmgData)
    {
      if (!ShouldDrawEffects(projectile.position)) { return; }

      var rot = GetHitEffectRotation(projectile);

      var pos = projectile.position;
      // Hit positions are jittered by Randomize with extents 1.5, 0.5 and 1.5, so repeated hits do
      // not land on one point.
      if (projectile.isHit) { pos = pos.Randomize(1.5f, 0.5f, 1.5f); }

      // SelectEffectPrefab is virtual; the chosen prefab and the extra effects share the same
      // position and rotation.
      var effectPrefab = SelectEffectPrefab(projectile, dmgData);
      if (hasHitEffect)
      {
        PoolsManager.Instantiate(effectPrefab, pos, rot, parent: null);
      }
      SpawnExtraEffects(pos, rot);
    }

    protected virtual GameObject SelectEffectPrefab(ProjectileCore projectile, DamageData dmgData)
    {
      if (overrideAirHitEffect && projectile.assignment.isTargetInAir) { return airHitEffect; }
      else { return hitEffect; }
    }

    protected virtual void ApplySuppression(ITargetable target, bool didPen, bool isHit)
    {
      var suppressable = target as ISuppressable;
      if (suppressable.IsNotNull())
      {
        float sup = GetSuppression(suppressable, didPen, isHit);
        suppressable.ReceiveSuppression(sup);
      }
    }

    protected virtual float GetSuppression(ISuppressable target, bool didPen, bool isHit)
    {
      float sup = 0f;
      // Example: a penetrating hit gives suppression times SUP_PEN_HIT_MULT, a miss gives
      // suppression times SUP_NONHIT_MULT.
      if (isHit)
      {
        //hits are more suppressive than non as the target has an incoming round
        if (didPen) { sup = suppression * GLOBALS.SUP_PEN_HIT_MULT; }
        else { sup = suppression * GLOBALS.SUP_NONPEN_HIT_MULT; }
      }
      else { sup = suppression * GLOBALS.SUP_NONHIT_MULT; }

      //bonus sup for soft targets
      var platoon = target as PlatoonCore;
      // The extraSuppressionVsArmor bonus is added only for platoons that are neither helicopters
      // nor mechanized; other targets get none.
      sup += platoon != null && platoon.parameters.isHelicopter == false && platoon.parameters.isMechanized == false ? extraSuppressionVsArmor : 0f;
      return sup;
    }

    protected virtual float GetDamage(ITargetable target)
    {
      var d = damage;
      // Two separate random draws: one decides the bonus, one sizes it; e.g. damage 5,
      // maxExtraDamage 4 and a second draw of 0.5 give 7 before the DIR_DAMAGE_MOD multiplier.
      if (rollForExtraDamage && UnityEngine.Random.value < extraDamageChance)
      {
        d += Mathf.Lerp(0f, maxExtraDamage, UnityEngine.Random.value);
      }
      return d * GLOBALOVERRIDES.DIR_DAMAGE_MOD;
    }
  }
}
