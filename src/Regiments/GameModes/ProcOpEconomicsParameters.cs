/*
 * Designer asset of default economy tuning for a procedural operation: a unit restore rate per DP,
 * prices and sizes for DP, SP and EP packs, a TP pack price, and a DP price-increase threshold.
 */
using UnityEngine;
using meldefen.Regiments;

namespace meldefen.Regiments.GameModes
{
    [CreateAssetMenu(menuName = "Gameplay/GameMode/ProcOpEconomicParams")]
    public class ProcOpEconomicsParameters : ScriptableObject
    {
        public float UnitRestoreOPPerDP = 0.2f;

        public int DPPackPrice = 150;
        public int DPPackSize = 150;
        public int DPPackPriceIncreaseThreshold = 1300;
        public int SPPackPrice = 25;
        public int SPPackSize = 200;
        public int TPPackPrice = 50;
        public int EPPackPrice = 50;
        public int EPPackSize = 15;
    }
}
