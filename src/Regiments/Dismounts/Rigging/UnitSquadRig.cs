/*
 * Squad rig assets share a base that holds the boid parameter list and localization IDs. The squad
 * rig adds an elite flag, three boid visual rigs and damage resistance, while the weapon squad rig
 * adds a show-name flag.
 */
using meldefen.Localization;
using UnityEngine;
using System;
using System.Collections.Generic;
using meldefen.Regiments.Units.Rigging;

namespace meldefen.Regiments.Dismounts.Rigging
{
    /// <summary>
    /// The saved representation of any unit squad.
    /// </summary>
    [CreateAssetMenu(menuName = "Rigs/UnitSquadRig")]
    public class UnitSquadRig : UnitSquadRigBase
    {
        public bool isElite;

        public BoidVisualRig boidVisualRig;
        public BoidVisualRig boidAltVisualRig;

        public BoidVisualRig boidNBCVisualRig;

        /// <summary>
        /// Elite squads get a trailing asterisk, so a name "Rifles" becomes "Rifles*".
        /// </summary>
        public string displayName => LocalizationManager.GetString(locID) + (isElite ? "*" : "");

        [Range(0.5f, 3)]
        public float damageResistance = 1f;
    }
    public abstract class UnitSquadRigBase : ScriptableObject
    {
        public List<UnitBoidParameters> boids;
        public string locID = "";
        public string typeDescLocID = "LS_ClassDesc_Squad";
    }

    [CreateAssetMenu(menuName = "Rigs/UnitWeaponSquadRig")]
    public class UnitWpnSquadRig : UnitSquadRigBase
    {
        public bool showName;
        public string displayName => LocalizationManager.GetString(locID);
    }
}
