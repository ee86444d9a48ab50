/*
 * Holds a list of map shapes tagged with a navigation type. Make creates a new GameObject named
 * after that type, adds this component and stores both values on it.
 */
using System.Collections.Generic;
using meldefen.Regiments;
using UnityEngine;

namespace meldefen.Mapping
{
    public class NavShapes : MonoBehaviour
    {
        public List<MShape> mShapes;
        public eNavType navType;

        public static NavShapes Make(eNavType navType, List<MShape> mShapes)
        {
            var navShapes = new GameObject("NavShapes_" + navType).AddComponent<NavShapes>();
            navShapes.navType = navType;
            navShapes.mShapes = mShapes;
            return navShapes;
        }
    }
}
