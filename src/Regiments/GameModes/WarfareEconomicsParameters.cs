/*
 * Economy tuning asset: a rate that converts DP into unit-restore OP, prices and sizes for DP, SP
 * and EP packs, a TP pack price, and a DP threshold tied to a price increase. It holds plain
 * values with no logic of its own.
 */
using meldefen.Localization;
using meldefen.Regiments.GUI;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace meldefen.Regiments.GameModes {
    [CreateAssetMenu(menuName = "Gameplay/GameMode/WarfareEconomicParams")]
    public class WarfareEconomicsParameters : ScriptableObject {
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
