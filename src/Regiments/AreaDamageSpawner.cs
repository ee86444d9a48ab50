/*
 * Scene object that waits spawnDelay seconds after scene post-setup, then fires one area damage
 * burst from adParams at its own ground-aligned position. The burst is attributed to the commander
 * in the chosen side and slot.
 */
using System.Collections;
using UnityEngine;

namespace meldefen.Regiments
{
    public class AreaDamageSpawner : SceneBehaviour
    {
        public AreaDamageParameters adParams;

        [Range(0.0f, 1000.0f)]
        public float spawnDelay;

        public eCommanderSlots commanderSlot = eCommanderSlots.ServiceAI;
        public eSides side;

        protected override void OnScenePostSetUp()
        {
            base.OnScenePostSetUp();
            StartCoroutine(SpawnCoroutine());
        }

        private IEnumerator SpawnCoroutine()
        {
            yield return new WaitForSeconds(spawnDelay);

            // The commander is looked up only once the delay ends, not during setup.
            var cmdr = CommandersManager.active.GetCommanderAtSlot(side, commanderSlot);
            adParams.SpawnAD(MapHeightQueries.GetAlignedPosition(transform.position), cmdr);
        }
    }
}
