/*
 * Direction pair stored as a single major vector, which the constructor passes through _XZ. The
 * minor vector is derived with OrtoRight on each read, so it is never stored. Addition, scaling
 * and division rebuild through the constructor and so pass through _XZ again. DrawGizmo draws both
 * axes as rays.
 */
using System;
using UnityEngine;
using meldefen.Math3d;

namespace meldefen.Mapping.Markup.TensorShapes
{
    [Serializable]
    public struct EigenVector
    {
        public Vector3 major;
        public Vector3 minor {get { return Vector3Extensions.OrtoRight(this.major); }}

        public Vector3 normMajor {get { return this.major.normalized; }}
        public Vector3 normMinor {get { return Vector3Extensions.NormOrtoRight(this.normMajor); }}

        public EigenVector(Vector3 major)
        {
            this.major = major._XZ();
        }

        public static EigenVector operator + (EigenVector v1, EigenVector v2) => new EigenVector(v1.major + v2.major);

        public static EigenVector operator * (EigenVector v, float magnitude) => new EigenVector(v.major * magnitude);

        public static EigenVector operator / (EigenVector v, float magnitude) => new EigenVector(v.major / magnitude);

        public static EigenVector Zero {get {return new EigenVector(Vector3.zero);}}

        public void DrawGizmo(Vector3 offset, float length = 1f)
        {
            this.DrawGizmo(offset, length, Color.green);
        }

        public void DrawGizmo(Vector3 offset, float length, Color color)
        {
            // Each ray starts at the given offset moved length units along its own normalized
            // direction.
            Visualizer.primitives(eVisType.Gizmo)               .Ray(offset + this.normMajor * length, this.major * length, color);
            // Color / 2 halves alpha as well, so the minor ray is drawn fainter.
            Visualizer.primitives(eVisType.Gizmo)               .Ray(offset + this.normMinor * length, this.minor * length, color / 2);
        }
    }
}
