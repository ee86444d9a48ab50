/*
 * Keeps a set number of transport platoons alive, each carrying a VP bank module. OnSceneSetUp
 * subscribes to input state changes. The first time the state becomes Normal, it spawns
 * maxTransports transports with no announcement, starts listening for platoon removal and
 * unsubscribes itself. When a tracked transport is removed, it is dropped from both lists and a
 * coroutine spawns a replacement after transportRespawnDelay, with an announcement. Setup must run
 * before that first Normal state, because it creates the lists and supplies the nexus.
 */
using meldefen.Regiments.Platoons;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Modules = meldefen.Regiments.Platoons.Modules;

namespace meldefen.Regiments.GameModes
{
    public class MobDefTransportManager : SceneBehaviour
    {
        private MobDefInitNexus nexus;

        public static MobDefTransportManager active => _accessor.instance;

        /// <summary>
        /// transportPlts and banks are parallel lists: banks[i] belongs to transportPlts[i], and
        /// MobDefVPBankingManager walks them by the same index.
        /// </summary>
        public List<PlatoonCore> transportPlts { get; protected set; }
        public List<Modules.PlatoonVPBankModule> banks { get; protected set; }

        private PlatoonParameters transportPltParams => GameQueries.activePlayer.forceSetup.defaultMDTransportPlatoon;

        private static SceneSingletonAccessor<MobDefTransportManager> _accessor = new SceneSingletonAccessor<MobDefTransportManager>(false);

        public void Setup(MobDefInitNexus nexus)
        {
            this.nexus = nexus;

            transportPlts = new List<PlatoonCore>();
            banks = new List<Modules.PlatoonVPBankModule>();
        }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();

            InputStateController.active.StateChanged += StateChangedHandler;
        }

        private void StateChangedHandler(InputStateController.eInputState state)
        {
            if (state == InputStateController.eInputState.Normal)
            {
                for (int i = 0; i < nexus.parameters.maxTransports; i++)
                    AddTransport(false);

                PlatoonEvents.PlatoonRemoved += PlatoonRemovedHandler;
                // Unsubscribing here makes the initial spawn happen only once, even if the state
                // later returns to Normal.
                InputStateController.active.StateChanged -= StateChangedHandler;
            }
        }

        private void OnDisable()
        {
            // Cancels any pending delayed respawns while the component is disabled.
            StopAllCoroutines();

            PlatoonEvents.PlatoonRemoved -= PlatoonRemovedHandler;

            if (NullChecks.isNotNull(InputStateController.active))
                InputStateController.active.StateChanged -= StateChangedHandler;
        }

        private void PlatoonRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            // Removals of platoons that are not transports find no index and are ignored.
            int index = transportPlts.IndexOf(plt);

            if (index != -1)
            {
                transportPlts.RemoveAt(index);
                // Removing at the same index keeps the two lists aligned.
                banks.RemoveAt(index);

                // Each removal starts its own coroutine, so several lost transports respawn
                // independently of each other.
                StartCoroutine(DelayedSpawn());
            }
        }

        private IEnumerator DelayedSpawn()
        {
            yield return new WaitForSeconds(nexus.parameters.transportRespawnDelay);

            AddTransport(true);
        }

        private void AddTransport(bool doAnnounce)
        {
            PlatoonCore plt;
            Modules.PlatoonVPBankModule bank;

            // Adding to both lists right after spawning keeps their indices paired.
            SpawnTransport(out plt, out bank);

            transportPlts.Add(plt);
            banks.Add(bank);

            if(doAnnounce)
                GUI.PlayerGUI.AnnouncerPanel.active.AddMessage(eAnnouncementType.Important, "LS_AnnouncerMessage_TransportRespawned");
        }

        private void SpawnTransport(out PlatoonCore plt, out Modules.PlatoonVPBankModule bank)
        {
            Vector3 pos = nexus.zoneManager.defSpawns[0].GetNextSpawnPosition();
            // Requires at least one defender spawn and one attack spawn; the new transport faces
            // from its spawn point toward the first attack spawn.
            Quaternion rot = WPUtils.LookRotation(nexus.zoneManager.atkSpawns[0].core.position - pos);

            PlatoonConstructionData data = new PlatoonConstructionData(transportPltParams, pos, rot);

            plt = GameQueries.activePlayer.platoonFactory.SpawnPlatoon(data);

            // The bank is added at runtime to the spawned platoon, and the VP label prefab is
            // placed under the same parent as the platoon's own label.
            bank = plt.gameObject.AddComponent<Modules.PlatoonVPBankModule>();
            bank.Setup(plt);

            UnityEngine.Object.Instantiate(nexus.parameters.pltVPLabel, plt.pltLabel.transform.parent);
        }
    }
}
