/*
 * Keeps the active player's supply platoons alive by respawning one whenever a listed platoon is
 * removed. Scene setup subscribes to platoon removals and starts a first spawn with no delay and
 * no announcement. Removing a listed platoon drops it from supplyPlts and schedules a replacement
 * after a delay chosen by the subclass. Subclasses also supply the platoon parameters and the
 * spawn position and rotation. supplyPlts must be assigned by a subclass, since this class only
 * reads and changes it.
 */
using System.Collections;
using System.Collections.Generic;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.SceneManagement;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
    public abstract class SupplyPlatoonManagerBase : SceneBehaviour {
        public List<PlatoonCore> supplyPlts { get; protected set; }

        protected abstract PlatoonParameters supplyPltParams { get; }

        protected override void OnSceneSetUp() {
            base.OnSceneSetUp();
            PlatoonEvents.PlatoonRemoved += PlatoonRemovedHandler;
            StartCoroutine(DelayedSpawn(0f, false));
        }

        protected override void OnSceneUnloading() {
            // Stopping coroutines first cancels any respawn still waiting.
            StopAllCoroutines();
            base.OnSceneUnloading();
            PlatoonEvents.PlatoonRemoved -= PlatoonRemovedHandler;
        }

        protected void OnDisable() {
            StopAllCoroutines();
            PlatoonEvents.PlatoonRemoved -= PlatoonRemovedHandler;
        }

        protected void PlatoonRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded) {
            // Removals during map unloading start no respawn.
            if (MapLoadingController.active.isUnloading) return;
            int index = supplyPlts.IndexOf(plt);
            if (index != -1) {
                var color = Color.Lerp(Color.red, Color.yellow, .2f);
                // Only a Destroyed end-of-life state announces the loss, but every respawn after a
                // removal is announced when it appears.
                if (pded.eolState == ePltEOLState.Destroyed) AnnouncerPanel.active.AddMessage(color, "LS_AnnouncerMessage_SupplyKilled");
                supplyPlts.RemoveAt(index);
                StartCoroutine(DelayedSpawn(GetDelay(pded.eolState), true));
            }
        }

        protected abstract float GetDelay(ePltEOLState eolState);

        protected IEnumerator DelayedSpawn(float delay, bool doAnnounce) {
            // Waits three frames before reading the spawn position.
            yield return null;
            yield return null;
            yield return null;

            // Position and rotation are taken before the delay, so the replacement spawns at the
            // point chosen here.
            GetPositionalData(out var pos, out var rot);

            yield return new WaitForSeconds(delay);
            SpawnSupplyPlt(pos, rot);
            if (doAnnounce) AnnouncerPanel.active.AddMessage(eAnnouncementType.Important, "LS_AnnouncerMessage_SupplyRespawned");
        }

        protected PlatoonCore SpawnSupplyPlt(Vector3 pos, Quaternion rot) {
            var side = GameQueries.activePlayer.coalition;
            var pcd = new PlatoonConstructionData(supplyPltParams, pos, rot);
            var plt = GameQueries.activePlayer.platoonFactory.SpawnPlatoon(pcd);
            supplyPlts.Add(plt);
            return plt;
        }

        protected abstract void GetPositionalData(out Vector3 pos, out Quaternion rot);
    }
}
