using meldefen.Regiments.GameModes;
using meldefen.Regiments.Zones;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.SaveStates
{
    /// <summary>
    /// The ZonesSaveState class is used to store the state of zones at a 
    /// particular phase.
    /// </summary>
    [Serializable]
    public class ZonesSaveState : SaveStateBase
    {
        /// <summary>
        /// The list of zone records.
        /// </summary>
        public List<ZoneSaveRecord> nodeRecords;


        /// <summary>
        /// The constructor of ZonesSaveState. 
        /// </summary>
        public ZonesSaveState()
        {
            // Starts empty so that Save and MakeInitialState can clear and refill the list without
            // a null check.
            nodeRecords = new List<ZoneSaveRecord>();
        }


        /// <summary>
        /// Generates the initial state of the game mode.
        /// </summary>
        /// <param name="mpa"></param>
        public void MakeInitialState(OpPA mpa)
        {
            nodeRecords.Clear();

            for (int i = 0; i < mpa.nodeArray.nodes.Count; i++)
            {
                // The zone maker supplies side, spawn, exit and phase data for node i. An
                // exitStage of -1 means the node is not an exit.
                OpGMZoneMakerBase.DetermineParameters(mpa, i, out var data);

                var record = new ZoneSaveRecord
                {
                    allegiance = data.side,
                    isSpawn = data.isSpawnZone,
                    isExit = data.exitStage != -1,
                    exitToStage = data.exitStage,
                    hasOPData = data.opData != null,
                    opData = data.opData,
                    hasVPData = data.vpData != null,
                    vpData = data.vpData
                };

                nodeRecords.Add(record);
            }
        }


        /// <summary>
        /// Saves the state of the zones.
        /// </summary>
        /// <param name="allNodeZones">The complete list of node zones in 
        /// game.</param>
        public void Save(List<NodeZone> allNodeZones)
        {
            this.nodeRecords.Clear();
            foreach (var nodeZone in allNodeZones)
            {
                var record = new ZoneSaveRecord();
                record.allegiance = nodeZone.core.allegiance.GetCurrentSide();

                var vpZone = nodeZone.GetComponentInChildren<PhaseVPZone>();
                if (vpZone != null)
                {
                    // Copies the zone's data rather than keeping a reference, so later play does
                    // not change the saved phase state.
                    record.vpData = new PhaseVPZoneData(vpZone.vpData);
                    record.hasVPData = true;
                }

                var opZone = nodeZone.GetComponentInChildren<PhaseOPZone>();
                if (opZone != null)
                {
                    record.opData = new PhaseOPZoneData(opZone.opData);
                    record.hasOPData = true;
                }

                // Position and depth are recorded here but are not read back by Load.
                record.position = nodeZone.core.position;
                record.depth = nodeZone.depth;

                var exitZone = nodeZone.GetComponentInChildren<ExitZone>();
                if (exitZone != null)
                {
                    record.isExit = true;
                    // exitToStage is left at its default when there is no ExitZone child.
                    // MakeInitialState uses -1 for that case.
                    record.exitToStage = exitZone.exitToStage;
                }

                var spawnZone = nodeZone.GetComponentInChildren<SpawnZone>();
                if (spawnZone != null)
                {
                    record.isSpawn = true;
                }

                this.nodeRecords.Add(record);
            }
        }


        /// <summary>
        /// Loads the state of the zones.
        /// </summary>
        /// <param name="allNodeZones">The complete list of node zones in 
        /// game.</param>
        /// <param name="phaseID">The phase ID to reload.</param>
        public void Load(List<NodeZone> allNodeZones, int phaseID)
        {
            // The count mismatch is only logged, and only inside the editor. Execution continues
            // either way.
            if (allNodeZones.Count < this.nodeRecords.Count)
            {
                if (Application.isEditor)
                    Debug.LogError($"SaveStateException: Zone count " +
                        $"{allNodeZones.Count} & Record count " +
                        $"{this.nodeRecords.Count} do not match ");
            }

            for (int i = 0; i < allNodeZones.Count; i++)
            {
                var nodeZone = allNodeZones[i];
                var record = this.nodeRecords[i];

                // Ownership is forced before the VP and OP data are applied.
                nodeZone.ForceSetOwnership(record.allegiance);

                if (record.hasVPData)
                    nodeZone.GetComponentInChildren<PhaseVPZone>().SetData(
                        record.vpData, phaseID);

                if (record.hasOPData)
                    nodeZone.GetComponentInChildren<PhaseOPZone>().SetData(
                        record.opData);
            }
        }
    }
}
