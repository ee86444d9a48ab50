/*
 * Site points are game objects that take a given position, rotation and scale, each named with a
 * random ID. A SitePointArray groups them as children and identifies itself by an index and a
 * random UID, both shown in its name. AddPoint builds a point from a matrix and puts it under the
 * array, so GetPoints finds it; GetPoints also returns inactive children at any depth. The array
 * draws each child as a gizmo point whose size is the magnitude of that child's scale.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Math3d;

namespace meldefen.Mapping.Markup
{
    public class SitePoint : MonoBehaviour
    {
        public Matrix4x4        trs             { get { return this.transform.localToWorldMatrix; } }
        public Vector3          position        { get { return this.transform.position; } }
        public Quaternion       rotation        { get { return this.transform.rotation; } }
        /// <summary>
        /// Local scale, while position and rotation are world-space values.
        /// </summary>
        public Vector3          scale           { get { return this.transform.localScale; } }

        public static SitePoint NewPoint(Matrix4x4 trs)
        {
            return NewPoint(trs._T(), trs._R(), trs._S());
        }

        public static SitePoint NewPoint(Vector3 pos, Quaternion rot, Vector3 scale)
        {
            SitePoint point = new GameObject("PlacePoint " + WPUtils.GetRandomID("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ"))
                .AddComponent<SitePoint>();

            point.transform.position = pos;
            point.transform.rotation = rot;
            point.transform.localScale = scale;

            return point;
        }

    }

    public class SitePointArray : MonoBehaviour
    {
        public int              index;
        [HideInInspector]
        public string           UID;

        public List<SitePoint> GetPoints()
        {
            return GetComponentsInChildren<SitePoint>(true).ToList();
        }

        #region Gizmo

        private void OnValidate()
        {
            // The name is rewritten only in the editor outside play mode.
            if (!Application.isEditor || Application.isPlaying)
                return;

            gameObject.name = "PlacePointArray " + UID + " I:" + index;
        }

        private void Reset()
        {
            this.UID = WPUtils.GetRandomID("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ");
            gameObject.name = "PlacePointArray " + UID + " I:" + index;
        }

        #endregion

        #region Gen

        public static SitePointArray MakeArray(int index = 0)
        {
            // Index 0 is allowed; any negative index throws.
            if (index<0) throw new System.Exception("Invalid index");

            SitePointArray array = new GameObject("PlacePointArray with no UID").AddComponent<SitePointArray>();
            array.index = index;

            return array;
        }

        public SitePoint AddPoint()
        {
            // With no argument, the new point copies the array's own world pose.
            return AddPoint(this.transform.localToWorldMatrix);
        }

        public SitePoint AddPoint(Matrix4x4 trs)
        {
            SitePoint point = SitePoint.NewPoint(trs);
            // Assigning parent keeps the world pose, so the point stays at the matrix pose instead
            // of becoming relative to the array.
            point.transform.parent = this.transform;
            return point;
        }

        #endregion

        #region Gizmo

        void OnDrawGizmos()
        {
            PlacerBase placer = GetComponentInParent<PlacerBase>();

            // Under a PlacerBase ancestor the placer's areaColor is used; otherwise the colour is
            // derived from index.
            Color color = placer == null ? this.index.MakePseudorandomColor() : placer.areaColor;

            List<SitePoint> points = GetPoints();
            for (int i = 0; i < points.Count; i++)
                Visualizer.primitives(eVisType.Gizmo).Point(points[i].position, color, points[i].scale.magnitude);
        }

        #endregion
    }

}
