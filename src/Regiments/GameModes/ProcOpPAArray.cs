/*
 * Inspector-filled list of operation map assets looked up by index; an out-of-range index throws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace meldefen.Regiments.GameModes
{
    public class ProcOpPAArray : MonoBehaviour
    {
        [SerializeField]
        protected List<OpPA> PAs;

        public OpPA GetPA(int index) => PAs[index];
    }
}
