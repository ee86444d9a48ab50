/*
 * Designer asset describing a ready-made force: its coalition, localisation ID, sprite, and the
 * spawn and TA lists it brings. isAllowed is true unless the asset is marked isDLC2Content and
 * GLOBALOVERRIDES.HAS_DLC2 is false.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments;

namespace meldefen.Regiments.GameModes
{
    [CreateAssetMenu(menuName = "Gameplay/ForceSetup/PresetForceSetup")]
    public class PresetForceSetup : ScriptableObject
    {
        public eCoalitions coalition;
        public string locID;
        public Sprite sprite;
        public List<SpawnList> spawnLists;
        public List<TAList> taLists;
        public bool isDLC2Content;

        public bool isAllowed { get { return !isDLC2Content || GLOBALOVERRIDES.HAS_DLC2; } }
    }
}
