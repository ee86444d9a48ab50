/*
 * Asset holding the prefabs a helicopter uses for dust and water effects while moving.
 */
using UnityEngine;

namespace meldefen.Regiments.Units.Rigging
{
    [CreateAssetMenu(menuName = "Rigs/HeloMoveEffectsRig")]
    public class UnitHeloMoveEffectsRig : ScriptableObject
    {
        public GameObject moveDustPrefab;
        public GameObject moveWaterPrefab;
    }
}
