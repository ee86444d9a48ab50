/*
 * Shared base for map paths and path networks: the enclosing MapPathHolder, found lazily and
 * cached, supplies the colour; the easing settings turn raw points into smooth ones; and the
 * transform converts between local and world space.
 */
using System.Linq;
using System.Collections.Generic;
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Mapping.Markup.MapPaths
{
    public abstract class MapPathBase : MonoBehaviour
    {
        /// <summary>
        /// Caps the tolerance used by the MapPath and MapOpenPath rebuilds; MapPathMaker and
        /// MapPathNetwork use simplification unclamped, and the inspector allows up to 100.
        /// </summary>
        public const float HACK_SimplificationClamp = 1f;
        

        [SerializeField][HideInInspector]
        protected Bounds cachedBounds;
        public Bounds bounds => cachedBounds;
        
        public Color shapeColor => area == null ? Color.white : area.areaColor;

        protected MapPathHolder _area;

        public MapPathHolder area
        {
            get
            {
                // Unity's null check also treats a destroyed holder as null, which triggers a new
                // search; GetComponentInParent starts at this object itself.
                if (_area == null) { 
                    _area = GetComponentInParent<MapPathHolder>();
                }
                return _area;
            }
        }

        protected virtual void OnTransformParentChanged()
        {
            _area = null;//Clear area when moved around in the hierarchy, comes with performance expense
        }
        
        
        public eInterpolation interpolation=eInterpolation.CatmullRom;
        /// <summary>
        /// Slice count for the Bezier and Catmull-Rom cases alike.
        /// </summary>
        [Range(1,200)]public int catmullSlices=20;
        [Range(0,100)] public float simplification=5;
        
        
        protected virtual List<Vector3> ApplyEase(List<Vector3> points, bool isClosed = true)
        {
            // The Bezier cases ignore isClosed; any other interpolation value, such as None,
            // returns the input list itself.
            switch (interpolation)
            {
                case eInterpolation.BezierQuadratic:
                    return Interpolate
                        .NewBezier(Interpolate.Ease(Interpolate.EaseType.EaseInOutQuad), //Ease type was elephant in the room for bezier
                            points.ToArray(), catmullSlices).ToList();
                case eInterpolation.BezierCubic:
                    return Interpolate
                        .NewBezier(Interpolate.Ease(Interpolate.EaseType.EaseInOutCubic), //Ease type was elephant in the room for bezier
                            points.ToArray(), catmullSlices).ToList();
                case eInterpolation.CatmullRom:
                    return Interpolate.NewCatmullRom(points, catmullSlices, isClosed).ToList();
            }

            return points;
        }
        
        public Vector3 toWorldspace(Vector3 position)
        {
            // TransformPoint applies position, rotation and scale.
            return transform.TransformPoint(position);
        }
        public Vector3 toLocalspace(Vector3 position)
        {
            return transform.InverseTransformPoint(position);
        }
    }
}
