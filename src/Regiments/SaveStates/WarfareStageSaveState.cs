/*
 * Stage save for warfare mode that names its stage by descriptor GUID. It saves and loads zone
 * state against the node zones of the active zone manager.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using meldefen.Regiments.Zones;
using meldefen.Regiments.GameModes;

namespace meldefen.Regiments.SaveStates
{
    [Serializable]
    public class WarfareStageSaveState : StageSaveBase
    {
        public string stageDescGUID;

        public WarfareStageDescriptor GetStageDesc ()
        {
            return GUIDManager.GuidToSO<WarfareStageDescriptor>(stageDescGUID);
        }

        /// <summary>
        /// The stage's point array is passed to Init, which uses it to build the initial zone state
        /// when one is requested.
        /// </summary>
        public WarfareStageSaveState(WarfareStageDescriptor stageDesc, bool makeInitalZoneState)
        {
            stageDescGUID = GUIDManager.SOtoGuid(stageDesc);
            OpPA mpa = stageDesc.GetOpPointArray();
            Init(mpa, makeInitalZoneState);
        }

        /// <summary>
        /// Zones are restored for the phase currently set in the active game mode's setup.
        /// </summary>
        protected override void LoadZoneState()
        {
            List<NodeZone> allNodeZones = WarfareGMZoneManager.active.allNodeZones;
            WarfareGameModeSetup gmSetup = WarfareGameMode.active.gmSetup;
            zoneSave.Load(allNodeZones, gmSetup.phaseID);
        }

        /// <summary>
        /// Unlike obstacles and sites in the base class, zone state is replaced with a fresh record
        /// on every save rather than added to.
        /// </summary>
        protected override void SaveZoneState()
        {
            List<NodeZone> allNodeZones = WarfareGMZoneManager.active.allNodeZones;
            zoneSave = new ZonesSaveState();
            zoneSave.Save(allNodeZones);
        }
    }
}
