/*
 * Tags a crew model part with its animation type, which is Driver unless set otherwise.
 */
using UnityEngine;

namespace meldefen.Regiments.Units.Rigging {
    public class CrewModelPartData : MonoBehaviour {
        public enum eAnimType { MG, MG_Grips, MortarA, Driver, MortarB, TOWA, TOWB, Pilot }
        public eAnimType animType = eAnimType.Driver;
    }
}
