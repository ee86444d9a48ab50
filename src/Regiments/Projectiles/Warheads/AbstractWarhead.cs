/*
 * Base ScriptableObject for warheads holding shared effect, sound and target-type settings, with
 * helpers for subclasses to play a random sound, decide whether to draw effects, spawn extra
 * effects and pick an effect rotation. Its OnTargetReached only plays a hit sound, which
 * subclasses extend or replace.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using meldefen.Regiments.GFX;
using meldefen.Regiments.Platoons.Damage;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Audio;
using System;

namespace meldefen.Regiments.Projectiles.Warheads
{
  [ExecuteAlways]
  public abstract class AbstractWarhead : SerializedScriptableObject
  {
    public string _locID;
    public string locID => _locID;

    public GameObject hitEffect;
    public List<GameObject> extraEffects;
    public bool overrideAirHitEffect;
    public GameObject airHitEffect;
    protected bool hasHitEffect;

    public bool orientEffectsByHit = true;
    [Range(-1f, 2000f)]
    public float hitNoDrawDist = -1f;

    [Range(0f, 1f)]
    public float chanceToPlaySound = 1f;

    [Space(5)]
    public List<SoundParameters> hitSounds;

    public List<eTargetType> viableTargetTypes;

    protected virtual void OnEnable()
    {
      // Cached when the asset is enabled; ShouldDrawEffects relies on it, so assigning hitEffect
      // later does not change it.
      hasHitEffect = hitEffect != null;
    }

    public virtual void OnTargetReached(ProjectileCore projectile)
    {
      PlaySoundEffects(hitSounds, projectile.position);
    }

    protected virtual void PlaySoundEffects(List<SoundParameters> sounds, Vector3 position)
    {
      // Random.value lies in 0..1, so chance 1 always passes and 0.25 passes about a quarter of
      // the time; null or empty lists play nothing.
      if (sounds != null && sounds.Count > 0 && UnityEngine.Random.value <= chanceToPlaySound)
      {
        var sound = sounds.GetRandom();
        SoundEffectsManager.active.PlaySound(sound, position);
      }
    }

    public virtual bool viableAgainst(eTargetType type)
    {
      bool viable = false;
      // Scans the whole list; any match gives true and an empty list gives false.
      for (int ii = 0; ii < viableTargetTypes.Count; ii++)
      {
        if (viableTargetTypes[ii] == type)
          viable = true;
      }
      return viable;
    }


    protected virtual bool ShouldDrawEffects(Vector3 projPos)
    {
      if (RENDERINGOVERRIDES.DISABLE_PROJ_EFFECTS || !hasHitEffect) { return false; }
      // -1 turns the distance cutoff off; e.g. 500 skips effects for hits 500 or more from the
      // main camera position.
      if (hitNoDrawDist != -1f && projPos.DistTo(CameraMarkerManager.mainCamPos) >= hitNoDrawDist) { return false; }
      return true;
    }

    protected void SpawnExtraEffects(Vector3 pos, Quaternion rot)
    {
      for (int ii = 0; ii < extraEffects.Count; ii++)
      {
        PoolsManager.Instantiate(extraEffects[ii], pos, rot, parent: null);
      }
    }

    protected virtual Quaternion GetHitEffectRotation(ProjectileCore projectile)
    {
      // Misses, or any hit when orientEffectsByHit is off, use the _Y() form of the projectile
      // rotation.
      if (!projectile.isHit || !orientEffectsByHit) { return projectile.rotation._Y(); }
      else { return projectile.rotation; }
    }
  }
}
