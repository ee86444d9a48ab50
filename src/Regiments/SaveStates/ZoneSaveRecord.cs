/*
 * One node zone's saved state: owning side, position, exit and spawn flags, depth, and VP or OP
 * phase data flagged by hasVPData and hasOPData.
 */
using System;
using UnityEngine;
using meldefen.Regiments.Zones;
namespace meldefen.Regiments.SaveStates
{
    [Serializable]
    public class ZoneSaveRecord
    {
        public eSides allegiance;
        public Vector3 position;
        public bool isExit;
        /// <summary>
        /// Defaults to -1 for nodes that do not lead to another stage.
        /// </summary>
        public int exitToStage = -1;
        public bool isSpawn;
        public int depth;

        public bool hasVPData;
        public PhaseVPZoneData vpData;
        public bool hasOPData;
        public PhaseOPZoneData opData;
    }
}
