using UnityEngine;
using System.Collections.Generic;
using meldefen.Regiments.Audio;
using meldefen.Regiments;

namespace meldefen.Regiments.Units
{
    /// <summary>
    /// Asset that bundles what plays when a vehicle is destroyed: effect prefabs, sound, map and
    /// area damage, and optional wreck pieces and decals.
    /// </summary>
    [CreateAssetMenu(menuName = "Gameplay/DeadVehicleEffect")]
    public class DeathEffect : ScriptableObject
    {
        public List<GameObject> effectPrefabs;
        public SoundParameters sound;

        public float mapDamageRadius = 5f;
        public bool shouldBlowUp;
        public GameObject turretFlameTrail;
        public AreaDamageParameters areaDamage;

        public bool spawnWreckPieces;
        /// <summary>
        /// Wreck pieces are used only when spawnWreckPieces is set; decals only when spawnDecals is
        /// set.
        /// </summary>
        public IntRange wreckCount = new IntRange(2, 8);
        public List<GameObject> wreckPieces;

        public bool spawnDecals;
        public List<GameObject> decals;
    }
}
