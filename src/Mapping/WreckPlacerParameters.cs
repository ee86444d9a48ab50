/*
 * Asset listing the wreck kinds a WreckPlacer distributes and the range of each wreck's map damage
 * radius.
 */
using System.Collections.Generic;
using meldefen.Mapping.PropAreaConstruction;
using meldefen.Regiments;
using Sirenix.OdinInspector;
using UnityEngine;

namespace meldefen.Mapping
{
    [CreateAssetMenu(menuName = "Map/Props/WreckCluster")]
    public class WreckPlacerParameters : SerializedScriptableObject
    {
        public List<WreckParameters> wrecks;

        /// <summary>
        /// Calls ToDistributableList on wrecks every time the property is read.
        /// </summary>
        public List<IDistributable> distrWrecks => WreckParameters.ToDistributableList(wrecks);

        public FloatRange mapDamageRange = new FloatRange(7f, 12f);
    }
}
