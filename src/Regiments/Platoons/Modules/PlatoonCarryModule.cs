/*
 * Turns a carrier platoon's cargo into a separately spawned platoon. StartUnloading immobilizes
 * the carrier with an affect of infinite duration and starts a coroutine that fills unloadProgress
 * from 0 to 1 over six seconds. When the coroutine ends, DoUnload spawns the carried platoon,
 * lifts the immobilization and orders the carrier to retreat. InstantUnload goes straight to
 * DoUnload, and AbortUnloading returns an Unloading carrier to Idle. Init must set carryPlt before
 * any unload, because Unload builds the new platoon from it.
 */
using System.Collections;
using Sirenix.OdinInspector;
using UnityEngine;
using meldefen.Regiments.GUI;
using meldefen.Regiments.GUI.WorldGUI;

namespace meldefen.Regiments.Platoons.Modules
{
    public class PlatoonCarryModule : PlatoonBaseClass
    {
        public enum eState
        {
            Idle,
            Unloading,
            Unloaded
        }
        public PlatoonParameters carryPlt { get; protected set; }
        public eState state { get; protected set; }
        [ShowInInspector] public PlatoonCore unloadedPlt { get; protected set; }
        public float unloadProgress { get; protected set; }

        // In seconds.
        private const float unloadDuration = 6f;
        private Coroutine unloadingCoroutine;


        public void Init(PlatoonParameters carryPlt)
        {
            this.carryPlt = carryPlt;
        }


        public void StartUnloading()
        {
            // Only Idle starts an unload, so a repeated call during Unloading or after Unloaded
            // does nothing.
            if (state != eState.Idle)
                return;
            
            // A carrier that is already immobilized is refused as well, so the DisableAffect calls
            // later in this module cannot lift an immobilization that this module did not add.
            if (modifiers.IsAffectActive(eAffectType.Affect_Immobilization))
                return;

            state = eState.Unloading;
            // Infinite duration: the affect stays until DoUnload or AbortUnloading disables it.
            modifiers.EnableAffect(eAffectType.Affect_Immobilization, Mathf.Infinity);
            unloadingCoroutine = StartCoroutine(UnloadingCoroutine());
        }


        /// <summary>
        /// Skips both the timer and the Idle check.
        /// </summary>
        public void InstantUnload()
        {
            DoUnload();
        }


        public void AbortUnloading()
        {
            if (state != eState.Unloading)
                return;

            // Stopping the coroutine prevents it from finishing and calling DoUnload after the
            // state has returned to Idle.
            if (unloadingCoroutine != null)
            {
                StopCoroutine(unloadingCoroutine);
                unloadingCoroutine = null;
            }

            state = eState.Idle;
            unloadProgress = 0f;
            modifiers.DisableAffect(eAffectType.Affect_Immobilization);
        }


        IEnumerator UnloadingCoroutine()
        {
            unloadProgress = 0f;
            
            float time = 0f;

            // The loop exits on the first frame where time passes 6. Progress is clamped, so it
            // shows 1 for that last frame before DoUnload runs.
            while (time <= unloadDuration)
            {
                time += Time.deltaTime;
                unloadProgress = Mathf.Clamp01(time / unloadDuration);
                yield return null;
            }

            DoUnload();
        }


        void DoUnload()
        {
            unloadedPlt = Unload();

            // Unloaded is terminal: StartUnloading and AbortUnloading both ignore it.
            state = eState.Unloaded;
            unloadProgress = 0f;
            modifiers.DisableAffect(eAffectType.Affect_Immobilization);

            // The carrier is sent to retreat as soon as its cargo is out.
            var retCmd = new RetreatOrder(platoon);
            retCmd.Issue();
        }


        protected PlatoonCore Unload()
        {
            var carryPlt = this.carryPlt;
            var carrierPlt = platoon;

            var constrData = new PlatoonConstructionData(carryPlt, carrierPlt.position, carrierPlt.rotation);
            
            constrData.maxSupState = carrierPlt.suppression.maxSupState;
            constrData.camoParams = carrierPlt.camoParams;
            constrData.decalParams = carrierPlt.decalParams;
            constrData.voiceNation.value = carrierPlt.voiceNationality;
            constrData.XPLvl.value = carrierPlt.experience.XPLevel;

            // The cargo is capped by what the surviving carriers can hold. For example, 12 carried
            // units with 3 carriers at 2 units per carrier gives min(12, 6) = 6 units spawned.
            int maxCarriedUnitCount = Mathf.Min(carryPlt.totalUnitCount, carrierPlt.unitCount * parameters.unitsPerCarrier);
            constrData.maxUnitCount.value = maxCarriedUnitCount;
            constrData.pltStack = carrierPlt.stack;
            constrData.callsign.value = carrierPlt.callsign;
            // The spawned platoon starts in Special mode and inherits the carrier's stack,
            // callsign, camouflage, decals, voice and experience.
            constrData.pltMode = ePltMode.Special;

            var carryPlatoon = commander.platoonFactory.SpawnPlatoonCore(constrData, "_PltCarriable");
            // The new platoon starts with the carrier's current suppression instead of a fresh
            // value.
            carryPlatoon.suppression.SetSuppression(platoon.suppression.actualSupression);
            
            return carryPlatoon;
        }
    }
}
