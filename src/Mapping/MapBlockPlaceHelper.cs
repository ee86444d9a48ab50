/*
 * Editor-active component with a lazily found, statically cached scene instance, plus a placement
 * state, a starting position and block parameters.
 */
using meldefen.Mapping.PropAreaConstruction;
using UnityEngine;

namespace meldefen.Mapping
{
    [ExecuteInEditMode]
    public class MapBlockPlaceHelper : MonoBehaviour
    {
        enum eState
        {
            Idle,
            Placing,
            Rotating
        }

        private static MapBlockPlaceHelper _active;

        public static MapBlockPlaceHelper active
        {
            get
            {
                // Unity's == is true for a destroyed object, so a destroyed cached instance
                // triggers a fresh scene search.
                if (_active == null)
                    _active = FindObjectOfType<MapBlockPlaceHelper>();

                return _active;
            }
        }

        eState state;
        Vector3 initPos;
        MapBlockParameters blockParams;
    }
}
