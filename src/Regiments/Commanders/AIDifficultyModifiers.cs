/*
 * Serializable holder for the difficulty shown for an AI commander; the constructor only stores
 * the value it is given.
 */
using UnityEngine;
using System;
using meldefen.Regiments.Projectiles;
using meldefen.Regiments.Platoons.Status;
using meldefen.Regiments.Platoons.Modules;
using meldefen.Regiments.Zones;
using meldefen.Regiments.Platoons;
using meldefen.Localization;
using meldefen.Regiments.Units;
using meldefen.Regiments.Commanders;

namespace meldefen.Regiments.Commanders
{
    [Serializable]
    public class AIDifficultyModifiers
    {
        /// <summary>
        /// Set once in the constructor; nothing in this class reads or changes it afterwards.
        /// </summary>
        public eAIDifficulty displayedDifficulty;

        public AIDifficultyModifiers(eAIDifficulty displayedDifficulty)
        {
            this.displayedDifficulty = displayedDifficulty;
        }
    }
}
