/*
 * Chooses which point array a match uses: the first entry when alwaysUseFirst is set, otherwise a
 * random entry from the serialized list.
 */
using meldefen.Mapping.GPPoints;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace meldefen.Regiments.GameModes
{
    public class MeetEngPAArray : MonoBehaviour
    {
        [SerializeField]
        protected List<MeetEngPA> PAs;
        public bool alwaysUseFirst;

        public MeetEngPA GetPA()
        {
            if (alwaysUseFirst)
            {
                return PAs[0];
            }

            return PAs.GetRandom();
        }
    }
}
