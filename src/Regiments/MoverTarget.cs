/*
 * Move target with an optional point and an optional rotation; hasPoint and hasRot record which
 * parts are set.
 */
using UnityEngine;

namespace meldefen.Regiments
{
    public struct MoverTarget
    {
        private Vector3 _point;
        private Quaternion _rot;

        public Vector3 point
        {
            // Assigning through a setter also turns its flag on. Nothing turns a flag back off, so
            // clearing needs a new value such as Empty.
            set
            {
                _point = value;
                hasPoint = true;
            }
            get
            {
                return _point;
            }
        }

        public Quaternion rot
        {
            set
            {
                _rot = value;
                hasRot = true;
            }
            get
            {
                return _rot;
            }
        }

        public bool hasPoint { get; private set; }
        public bool hasRot { get; private set; }

        public static MoverTarget Empty { get { return new MoverTarget(null, null); } }

        public MoverTarget(Vector3? point = null, Quaternion? rot = null)
        {
            hasPoint = point != null;
            hasRot = rot != null;
            // Missing parts default to zero and identity.
            _point = hasPoint ? point.Value : Vector3.zero;
            _rot = hasRot ? rot.Value : Quaternion.identity;
        }
    }
}
