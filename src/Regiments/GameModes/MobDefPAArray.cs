/*
 * Returns the first point array when alwaysUseFirst is set, otherwise a random one from the
 * serialized list.
 */
using System.Collections.Generic;
using meldefen.Math3d;
using meldefen.Mapping.GPPoints;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class MobDefPAArray : MonoBehaviour
    {
        [SerializeField] protected List<MobDefPA> PAs;
        public bool alwaysUseFirst;

        public MobDefPA GetPA()
        {
            if (alwaysUseFirst) return PAs[0];

            return PAs.GetRandom();
        }
    }
}
