/*
 * Keeps the state for an escape mode. Init records the nexus, parameter block, MPA block and side,
 * takes nexus.wfCmdrs.blueServ as its SkitterAI, and starts an empty list of EscapeRecord entries.
 * Each EscapeRecord ties an evacuation group record to a spawn node and a state. FinalizeVPs banks
 * the whole part of totalVPGains for the side, and OnDisable stops coroutines and releases a
 * spawner if one is set.
 */
using System;
using System.Collections.Generic;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.MissionScript;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;
using meldefen.Regiments.Zones;
using meldefen.Localization;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace meldefen.Regiments.GameModes
{
    public class WarfareEscapeManager : MonoBehaviour
    {
        private List<EscapeRecord> groups;
        private List<float> spawnTimes;

        private Spawner spawner;
        private WarfareInitNexus nexus;
        private WScriptChain_Block_Parameters parameters;
        private List<PlatoonCore> trackedPlts;
        private MissionTask missionTask;
        private MissionTask hintTask;
        private WScriptChain_Block_MPA mpa;
        private List<WScriptChain_Block_Parameters.EvacGroupRecord> evacGroups;
        private List<NodeZone> exitZones;

        private SkitterAI skitter;
        private eSides side;
        private float totalVPGains;
        
        /// <summary>
        /// Pairs an evacuation group record, which may not be null, with its spawn node and a
        /// state. The state starts at NA, the enum's default.
        /// </summary>
        public class EscapeRecord
        {
            public WScriptChain_Block_Parameters.EvacGroupRecord groupRecord;
            public NodeZone spawnNode;
            public eState state;
            
            public enum eState
            {
                NA, Spawned, Evacing
            }

            public EscapeRecord(WScriptChain_Block_Parameters.EvacGroupRecord groupRecord)
            {
                this.groupRecord = groupRecord ?? throw new ArgumentNullException(nameof(groupRecord));
            }
        }

        private const float spawnDelay = 2f;
        private const float spawnRadius = 200f;

        public void Init(
            WarfareInitNexus nexus,
            eSides side, 
            WScriptChain_Block_Parameters parameters, 
            WScriptChain_Block_MPA mpa)
        {
            this.nexus = nexus;
            this.parameters = parameters;
            this.mpa = mpa;
            this.side = side;
            // The SkitterAI is taken from the nexus rather than passed in.
            skitter = nexus.wfCmdrs.blueServ;
            
            groups = new List<EscapeRecord>();
        }
        
        private void OnDisable()
        {
            StopAllCoroutines();
            // The null-conditional skips the release when no spawner has been made.
            spawner?.OnDestroy();
        }

        public void FinalizeVPs()
        {
            // Only the whole part of totalVPGains is banked, and the fraction is dropped.
            VPBank.active.AddPoints(side, Mathf.FloorToInt(totalVPGains));
        }

        private static float GetPltValue(PlatoonCore plt)
        {
            // Price per unit times current unit count.
            return plt.parameters.pricePerUnit * plt.unitCount;
        }
    }
}
