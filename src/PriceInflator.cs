/*
 * Inspector holder pairing a list of platoon parameters with an integer inflation coefficient that
 * defaults to 2.
 */
using System.Collections.Generic;
using UnityEngine;
namespace meldefen
{
    public class PriceInflator : MonoBehaviour
    {
        public List<PlatoonParameters> plts;
        public int inflationCoeff = 2;
    }
}
