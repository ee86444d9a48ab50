/*
 * Creates each vector field type at runtime. Each static maker builds a GameObject named with a
 * type prefix and a random ID, places and parents it, adds the component and calls its Init. The
 * private parameterless helpers build 50-unit example fields at this object's position, parented
 * to it.
 */
using UnityEngine;
using System.Collections.Generic;
using meldefen.Math3d;

namespace meldefen.Mapping.Markup.TensorShapes
{
    /// <summary>
    /// Keep for DEBUG reasons only.
    /// </summary>
    public class VectorFieldMaker : MonoBehaviour
    {

        ConstantVectorField MakeConstantVectorField()
        {
            return MakeConstantVectorField(transform.position, Vector3.one._XZ() * 50, new EigenVector(Vector3.forward), transform);
        }

        GridVectorField MakeGridVectorField()
        {
            return MakeGridVectorField(transform.position, Vector3.one._XZ() * 50, new EigenVector(Vector3.forward), transform);
        }

        RadialVectorField MakeRadialVectorField()
        {
            return MakeRadialVectorField(transform.position, 50, transform);
        }

        PathVectorField MakePathVectorField()
        {
            // The path field gets a rectangle built by Construct.MakeRectangle and a decay
            // distance of 25.
            return MakePathVectorField(transform.position, Construct.MakeRectangle(transform.position, 50, 50, 0), 25, transform);
        }

        OffsetPathVectorField MakeOffsetPathVectorField()
        {
            return MakeOffsetPathVectorField(transform.position, Construct.MakeRectangle(transform.position, 50, 50, 0), 25, 25, transform);
        }






        public static GridVectorField MakeGridVectorField(Vector3 pos, Vector3 extents, EigenVector eVector, Transform parent = null)
        {
            // The position is set in world space before parenting. SetParent keeps that world
            // position, and a null parent leaves the object at the scene root.
            GameObject go = new GameObject("GridVectorField_" + WPUtils.GetRandomID("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ")) { transform = { position = pos } };
            go.transform.SetParent(parent);

            // AddComponent enables the component, so its OnEnable runs before Init assigns its
            // values.
            GridVectorField vf = go.AddComponent<GridVectorField>();
            vf.Init(extents, eVector);

            return vf;
        }

        public static ConstantVectorField MakeConstantVectorField(Vector3 pos, Vector3 size, EigenVector eVector, Transform parent = null)
        {
            GameObject go = new GameObject("ConstantVectorField_" + WPUtils.GetRandomID("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ")) { transform = { position = pos } };
            go.transform.SetParent(parent);

            ConstantVectorField vf = go.AddComponent<ConstantVectorField>();
            vf.Init(size, eVector);

            return vf;
        }

        public static RadialVectorField MakeRadialVectorField(Vector3 pos, float radius, Transform parent = null)
        {
            GameObject go = new GameObject("RadialVectorField_" + WPUtils.GetRandomID("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ")) { transform = { position = pos } };
            go.transform.SetParent(parent);

            RadialVectorField vf = go.AddComponent<RadialVectorField>();
            vf.Init(radius);

            return vf;
        }

        public static PathVectorField MakePathVectorField(Vector3 pos, List<Vector3> path, float decayDist, Transform parent = null)
        {
            GameObject go = new GameObject("PathVectorField_" + WPUtils.GetRandomID("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ")) { transform = { position = pos } };
            go.transform.SetParent(parent);

            PathVectorField vf = go.AddComponent<PathVectorField>();
            // valueAtCenter and valueAtBorder keep Init's defaults of 1 and 0.
            vf.Init(path, decayDist);

            return vf;
        }

        public static OffsetPathVectorField MakeOffsetPathVectorField(Vector3 pos, List<Vector3> path, float decayDist, float offset, Transform parent = null)
        {
            GameObject go = new GameObject("OffsetPathVectorField_" + WPUtils.GetRandomID("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ")) { transform = { position = pos } };
            go.transform.SetParent(parent);

            OffsetPathVectorField vf = go.AddComponent<OffsetPathVectorField>();
            // Init takes offset before decayDist, which is the reverse of this method's parameter
            // order.
            vf.Init(path, offset, decayDist);

            return vf;
        }
    }
}
