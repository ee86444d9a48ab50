/*
 * Component that holds a list of crew part data components.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Units.Rigging {
    public class CrewModelPartLookup : MonoBehaviour {
        public List<CrewModelPartData> cmpds;
    }
}
