/*
 * Holds the alternative point arrays for a map and hands one to the factory: the first if
 * alwaysUseFirst is set, otherwise a random one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class StatDefPAArray : MonoBehaviour
    {
        [SerializeField] protected List<StatDefPA> PAs;
        public bool alwaysUseFirst;

        public StatDefPA GetPA() => alwaysUseFirst ? PAs[0] : PAs.GetRandom();
    }
}
