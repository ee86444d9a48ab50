/*
 * Asset of settings for a mobility obstacle, created from the asset menu. It holds label and
 * breach prefabs, prop sets for intact, breached and footprint states, a breach sound, and counts,
 * radii and durability.
 */
using meldefen.Mapping.PropAreaConstruction;
using meldefen.Regiments.Audio;
using UnityEngine;

namespace meldefen.Regiments
{
    [CreateAssetMenu(menuName = "Gameplay/MobilityObstacleParameters")]
    public class ObstacleParameters : ScriptableObject
    {
        public GameObject labelPrefab;
        public GameObject breachPSPrefab;

        public MultiPropParameters prop;
        public MultiPropParameters breachedProp;
        public MultiPropParameters redFootprint;
        public MultiPropParameters blueFootprint;
        public SoundParameters breachSound;


        /// <summary>
        /// These are defaults for new assets; values saved in an asset replace them.
        /// </summary>
        public int sectionCount = 2;
        public int visSectionCount = 4;

        public float visRadius = 10f;
        public float radius = 30f;
        public float durability = 100f;

        public int playCount = 5;
        public float playDelay = 0.05f;
    }
}
