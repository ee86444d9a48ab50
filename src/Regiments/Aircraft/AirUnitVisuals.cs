/*
 * Spawns a flare effect that follows the aircraft and fires it once, after a delay, when the unit
 * is first suppressed (0.5 s) or completes its attack (2 s), whichever happens first. Death stops
 * the flares and drops every subscription. The pool-return component on the flare stays disabled
 * until the flare has been emitted.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace meldefen.Regiments.Aircraft
{
  public class AirUnitVisuals : AirUnitBaseClass
  {
    public GameObject flaresGO { get; protected set; }
    private ParticleSystem flares;
    private PoolReturn_ParticleSystems poolReturn;

    public event Action FlaresDeployed ;


    void Start()
    {
      events.Suppressed += SuppressedHandler;
      events.AttackCompleted += WinchesterHandler;
      events.Died += DeathHandler;
      // Parented under the detached-effects marker rather than the aircraft; the added
      // FollowTransform keeps it at the aircraft's position.
      flaresGO = GameObject.Instantiate(airUnitParams.visualRig.flaresPrefab, StructMarkerManager.GetGO(eStructureMarkers.DetachedEffects).transform);

      poolReturn = flaresGO.GetComponent<PoolReturn_ParticleSystems>();
      poolReturn.enabled = false;
      flares = flaresGO.GetComponentInChildren<ParticleSystem>();
      flaresGO.AddComponent<FollowTransform>().targetTransform = transform;
    }

    void DeathHandler()
    {
      events.Died -= DeathHandler;
      events.Suppressed -= SuppressedHandler;
      events.AttackCompleted -= WinchesterHandler;

      if (flares.isNotNull()) flares.Stop();

    }

    void OnDestroy()
    {
      StopAllCoroutines();
    }

    void SuppressedHandler()
    {
      // Each trigger handler removes both subscriptions, so at most one flare coroutine starts.
      events.Suppressed -= SuppressedHandler;
      events.AttackCompleted -= WinchesterHandler;
      StartCoroutine(Flares(0.5f));
    }

    void WinchesterHandler()
    {
      events.Suppressed -= SuppressedHandler;
      events.AttackCompleted -= WinchesterHandler;


      // When the package option is set, every weapon model is hidden once the attack is complete.
      if (core.airPackageParameters.HideWeaponsOnWinchester)
        weapons.weaponModels.ForEach(m => m.SetActive(false));
      StartCoroutine(Flares(2f));
    }

    IEnumerator Flares(float delay)
    {
      yield return new WaitForSeconds(delay);
      FlaresDeployed?.Invoke();
      if (!GLOBALOVERRIDES.DISABLE_AIR_FLARES) flares.Emit(1);
      // Enabled only after emitting, so the pool-return component has no effect before the flare
      // has fired.
      poolReturn.enabled = true;
    }



  }
}
