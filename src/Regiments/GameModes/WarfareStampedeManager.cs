/*
 * Runs an interception mode on top of the convoy base. Groups spawn on randomly chosen routes at
 * configured times and crawl along them under a permanent slow, and each destroyed unit of a
 * tracked platoon awards VP until a required count is reached. Init builds one node list per
 * OpSpecialPA, creates the mission task, and subscribes UnitRemovedHandler to the static
 * UnitRemoved event, which OnDisable unsubscribes. Every node counts as valid here, so convoys are
 * never halted by captured nodes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.MissionScript;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;
using meldefen.Regiments.Zones;
using meldefen.Localization;
using UnityEngine;
using Random = UnityEngine.Random;

namespace meldefen.Regiments.GameModes
{
    public class WarfareStampedeManager : ConvoyManagerBase
    {
        private WScriptChain_Stampede_Parameters parameters;
        private List<List<NodeZone>> nodesArray;
        private List<PlatoonCore> trackedPlts;
        private MissionTask missionTask;
        /// <summary>
        /// Units still to be destroyed. Counts down from unitsRequired and stops at 0.
        /// </summary>
        private int remaining;

        /// <summary>
        /// Token list for the mission task text. Index 4 holds the remaining count and is rewritten
        /// on each counted kill.
        /// </summary>
        private string[] missTaskMainLocs;

        private List<float> spawnTimes;

        private Spawner spawner;
        private SkitterAI skitter;
        private eSides side;

        private const float spawnDelay = 2f;
        private const float spawnRadius = 200f;

        public void Init(
            SkitterAI skitter,
            WScriptChain_Stampede_Parameters parameters,
            List<OpSpecialPA> mpas,
            List<NodeZone> allNodeZones)
        {
            this.parameters = parameters;
            side = skitter.side;
            this.skitter = skitter;
            
            trackedPlts = new List<PlatoonCore>();
            remaining = parameters.unitsRequired;
            // Static event subscription, removed again in OnDisable so the handler does not
            // outlive this component.
            PlatoonEvents.UnitRemoved += UnitRemovedHandler;
            
            spawner = new Spawner(parameters.spawnList, null);
            
            groups = new List<ConvoyGroup>();
            nodesArray = new List<List<NodeZone>>();
            
            foreach (var mpa in mpas)
            {
                var nodes = mpa.GetLinkedNodes(allNodeZones);
                nodesArray.Add(nodes);
            }
            
            missTaskMainLocs = new[]
            {
                "LS_MissionTask_Intercept",
                "\n",
                "LS_MissionTask_Remaining",
                " ",
                remaining.ToString()
            };
            
            missionTask = MissionTasksPanel.active.AddMissionTask(missTaskMainLocs);
            missionTask.SetState(eMissionTaskStatuses.Active, true);

            StartCoroutine(SpawnUpdate());
            // Unlike the convoy manager, no clean-up coroutine is started.
            StartCoroutine(GroupsUpdate());
        }

        private void OnDisable()
        {
            StopAllCoroutines();
            spawner?.OnDestroy();
            
            PlatoonEvents.UnitRemoved -= UnitRemovedHandler;
        }
        public int GetRemainingVPs()
        {
            // Computed from the configured totals, so it does not fall as units are destroyed.
            return parameters.unitsRequired * parameters.vpPerUnit;
        }

        #region Convoy Spawning

        private IEnumerator SpawnUpdate()
        {
            var wfs = new WaitForSeconds(0.5f);
            yield return new WaitForSeconds(5f);

            _ = ((CountdownTimeModule)GameController.active.timeModule).timePassed;

            spawnTimes = new List<float>();
            for (int i = 0; i < parameters.spawnTimes_Minutes.Count; i++)
            {
                // Minutes become seconds with an integer jitter. Unity's int Random.Range excludes
                // its maximum, so 5 minutes gives 290 to 309 s.
                spawnTimes.Add(
                    parameters.spawnTimes_Minutes[i] * 60f
                    + Random.Range(-10, 10));
            }
            while (true)
            {
                // Only routes whose first node the spawning side still holds are candidates.
                var validNodes = nodesArray
                    .Where(n => n[0].core.allegiance.BelongsTo(skitter.side))
                    .ToList();
                if (validNodes.Count > 0)
                    for (int idx = 0; idx < spawnTimes.Count; idx++)
                    {
                        // Targets are compared with displayTime, not timePassed, so a spawn fires
                        // once displayTime has fallen to or below its target. One group starts per
                        // tick, on a route picked at random for each check.
                        var tCurrent = GameController.active.timeModule.displayTime;
                        var nodes = validNodes.GetRandom();
                        var tTarget = spawnTimes[idx];
                        if (tCurrent <= tTarget && nodes[0].core.allegiance.BelongsTo(skitter.side))
                        {
                            StartCoroutine(SpawnGroup(nodes));
                            spawnTimes.RemoveAt(idx);
                            break;
                        }
                    }
                yield return wfs;
            }
        }
        #endregion

        #region Group

        private IEnumerator SpawnGroup(List<NodeZone> nodes)
        {
            var wfs = new WaitForSeconds(spawnDelay);
            var spawnedPlts = new List<PlatoonCore>();

            var spawns = spawner.AllocateForceUnderBudget(Mathf.RoundToInt(parameters.groupDPRange.randomValue));
            
            foreach (var spawn in spawns)
            {
                // As in the convoy manager, each route needs two nodes to set the facing.
                var spawnLocation = nodes[0].core.position.RandomizeCircular(spawnRadius);
                var spawnRotation = WPUtils.LookRotation(nodes[1].core.position - nodes[0].core.position);
                var pltData = new PlatoonConstructionData(spawn.platoon, spawnLocation, spawnRotation);
                pltData.ammo01.value = parameters.ammoLevels.randomValue;
                pltData.unitCount.value = Mathf.Max(1, spawn.platoon.maxUnitCount - parameters.unitCountReductions.randomInclCeil);
                pltData.camoParams = parameters.camoParams;
                pltData.decalParams = parameters.decalParams;
                // Caps suppression at the Supressed state, and Slow80 is always applied with
                // infinite duration.
                pltData.maxSupState = eSupressionState.Supressed;
                var plt = spawner.SpawnPlatoon(skitter.commander, spawn, pltData);
                plt.AddAffect(eAffectType.Affect_Slow80, Mathf.Infinity);
                
                // Attaches the target label prefab under the platoon's label.
                WPUtils.Instantiate(parameters.pltLabelTargetPrefab, plt.pltLabel.transform, false);

                // Tracked so UnitRemovedHandler can tell these units from all others.
                trackedPlts.Add(plt);
                spawnedPlts.Add(plt);
                yield return wfs;
            }

            var convoyGroup = new ConvoyGroup(side, nodes, spawnedPlts);
            groups.Add(convoyGroup);
                
            // Announced only after the last platoon is spawned and the group registered.
            AnnouncerPanel.active.AddMessage(
                eAnnouncementType.Important,
                new[]
                {
                    LocalizationManager.GetString("LS_AnnouncerMessage_InterceptGroup")
                });
        }

        #endregion

        #region Node and Platoon Management
 
        protected override bool IsNodeValid(ConvoyGroup group, NodeZone node)
        {
            // Every node counts as valid, so IsRoadOpen is always true, no CancelOrder is issued,
            // and move orders run to the route end. Arrival still needs the end node held, because
            // UpdateGroup checks allegiance directly.
            return true;
        }

        #endregion

        #region Event Handlers

        protected void UnitRemovedHandler(UnitCore unit, UnitDeathEventData uded)
        {
            // Ignores units of other platoons, removals without death data, and any kill after the
            // target is met.
            if (!trackedPlts.Contains(unit.platoon)) return;
            if (uded == null) return;
            if (remaining <= 0) return;
            
            // VP always go to eSides.Blue, not to the side field.
            VPBank.active.AddPoints(eSides.Blue, parameters.vpPerUnit);
            var diplacement = Vector3.up * 50f + unit.position;
            FloatingMessagesManager.active.AddMessage(
                diplacement, 
                "+"+ parameters.vpPerUnit +" VP", 
                FloatingMessagesManager.active.levelUpColor, 
                8f, 
                1f);
            
            remaining -= 1;
            // Updates the count token and pushes the full token list back to the task.
            missTaskMainLocs[4] = remaining.ToString();
            missionTask.SetLocIDs(missTaskMainLocs);
            // The task completes on the kill that brings the count to zero. Later kills are
            // stopped by the guard above.
            if (remaining == 0)
                missionTask.SetState(eMissionTaskStatuses.Completed, false);
        }
        
        #endregion

    }
}
