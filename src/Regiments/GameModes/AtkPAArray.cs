/*
 * Picks one attack point layout from a list: the first when alwaysUseFirst is set, otherwise a
 * random one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class AtkPAArray : MonoBehaviour
    {
        [SerializeField] protected List<AtkPA> PAs;

        public bool alwaysUseFirst;

        public AtkPA GetPA()
        {
            if (alwaysUseFirst)
                return PAs[0];

            return PAs.GetRandom();
        }
    }
}
