/*
 * Asset holding terrain reaction prefabs; a null firePrefab stops controllers from spawning fires.
 */
using UnityEngine;

namespace meldefen.Regiments
{
    [CreateAssetMenu(menuName = "Map/AreaParameters/TerrainReaction")]
    public class TerrainReactionParameters : ScriptableObject
    {
        public GameObject areaEffectsPrefab;
        public GameObject firePrefab;
    }
}
