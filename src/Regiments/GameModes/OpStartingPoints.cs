/*
 * Holds per-difficulty starting point amounts as serialized arrays, and each getter indexes its
 * array by the difficulty's integer value.
 */
using System;
using JetBrains.Annotations;

namespace meldefen.Regiments.GameModes
{
    [Serializable]
    public class OpStartingPoints
    {
        /// <summary>
        /// Each array has four entries, so a difficulty whose integer value lies outside 0 to 3
        /// throws. A value of 1 gives 350 here.
        /// </summary>
        public int[] startingOPs = new[] {450, 350, 300, 250};
        public int[] startingSPs = new[] {1500, 1000, 800, 600};
        public int[] startingDPs = new[] {1000, 850, 750, 600};
        public int[] startingTPs = new[] {5, 5, 5, 5};
        public int[] startingEPs = new[] {5, 5, 5, 5};

        [PublicAPI]
        public int GetStartOPs(eModeDifficulty difficulty) => startingOPs[(int) difficulty];
        
        [PublicAPI]
        public int GetStartSPs(eModeDifficulty difficulty) => startingSPs[(int) difficulty];
        
        [PublicAPI]
        public int GetStartDPs(eModeDifficulty difficulty) => startingDPs[(int) difficulty];
        
        [PublicAPI]
        public int GetStartTPs(eModeDifficulty difficulty) => startingTPs[(int) difficulty];
        
        [PublicAPI]
        public int GetStartEPs(eModeDifficulty difficulty) => startingEPs[(int) difficulty];
    }
}
