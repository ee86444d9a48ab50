using UnityEngine;
using System;
using meldefen.Regiments.DeathMachine;
using meldefen.Regiments.Projectiles;
using meldefen.Regiments.Platoons.Status;
using meldefen.Regiments.Platoons.UI;
using meldefen.Regiments.Platoons.Modules;
using meldefen.Regiments.Zones;
using meldefen.Regiments.Platoons;
using meldefen.Localization;
using meldefen.Regiments.Units;
using meldefen.Regiments.Units.Damage;
using meldefen.Observation;
using meldefen.Regiments.Commanders.Waypoints;
using meldefen.Regiments.Commanders.Sensors;
using meldefen.Regiments.Commanders;
using meldefen.Utilities.Attributes;
using meldefen.Regiments.Platoons.Modules.Camo;
using meldefen.Regiments.Platoons.Modules.Sight;
using meldefen.Regiments.Platoons.Modules.RadarModule;
using meldefen.Regiments.Platoons.Modules.UI;

namespace meldefen.Regiments.Commanders
{
    /// <summary>
    /// Serializable so it can be set in the inspector; it only holds the difficulty that is shown.
    /// </summary>
    [Serializable]
    public class AIDifficultyModifiers
    {
        public eAIDifficulty displayedDifficulty;

        public AIDifficultyModifiers(eAIDifficulty displayedDifficulty)
        {
            this.displayedDifficulty = displayedDifficulty;
        }
    }
}
