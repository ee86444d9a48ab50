/*
 * Abstract map path that keeps its control points in local space as the source of truth and caches
 * lists derived from them: world control points, eased and simplified actual points in local and
 * world space, and the bounds of the world actual points. Each method that edits the control
 * points ends, when it changes something, in OnControlPointsChanged, which rebuilds all caches and
 * then raises ControlPointsChanged. In the editor outside play mode, OnEnable and OnValidate also
 * rebuild, and OnEnable seeds a default rectangle when there are no points. World-space lists are
 * snapshots taken with the transform as it was at the last rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Math3d;
using UnityEngine;


namespace meldefen.Mapping.Markup.MapPaths
{
    [ExecuteInEditMode]
    public abstract class MapPath : MapPathBase
    {
        /// <summary>
        /// Control points in local space; every other point list below is derived from this one.
        /// </summary>
        [SerializeField] 
        protected List<Vector3> _controlPoints = new List<Vector3>();
        [SerializeField]
        protected List<Vector3> _worldControlPoints=new List<Vector3>();
        

        /// <summary>
        /// Eased and simplified points in local space; null until the first rebuild, which the
        /// gizmo methods check before drawing.
        /// </summary>
        [SerializeField][HideInInspector] protected List<Vector3> localPoints;
        [SerializeField][HideInInspector] protected List<Vector3> worldPoints;

        public abstract MPath GetActualPath( bool inWorldspace = true);
        
        /// <summary>
        /// The count of the control points
        /// </summary>
        public int controlPointsCount => _controlPoints.Count;
        public event Action ControlPointsChanged;
        
        /// <summary>
        /// Query control points
        /// </summary>
        /// <param name="inWorldspace"></param>
        /// <returns></returns>
        public List<Vector3> GetControlPoints(bool inWorldspace = true)
        {
            // Returns the stored list itself, not a copy, so editing it changes the points without
            // a rebuild until SetControlPoints or another edit runs.
            if (!inWorldspace) return _controlPoints;
            return _worldControlPoints;
        }
        /// <summary>
        /// The points used to draw the map shape-  
        /// Represents the shape after easing and simplification
        /// </summary>
        /// <param name="inWorldspace"></param>
        /// <returns></returns>
        public virtual List<Vector3> GetActualPoints(bool inWorldspace = true)
        {
            if(!inWorldspace) return localPoints;
            return worldPoints;
        }
        protected virtual void OnControlPointsChanged()
        {
            //Check if null or empty
            if (_controlPoints.Count == 0)
            {
                // An empty path gets empty caches and a default Bounds instead of running easing,
                // simplification and GetBounds on no points.
                localPoints = new List<Vector3>();
                worldPoints = new List<Vector3>();
                _worldControlPoints = new List<Vector3>();
                cachedBounds = new Bounds();
            }
            else
            {
                // Local actual points come first; world points and bounds are mapped from them, so
                // the bounds follow the eased shape rather than the control points.
                localPoints = RecalculateActualPoints();
                worldPoints = localPoints.Select(p => toWorldspace(p)).ToList();
                _worldControlPoints = _controlPoints.Select(p => toWorldspace(p)).ToList();
                cachedBounds = worldPoints.GetBounds();
            }

            // Raised after every rebuild, including the empty case, once all caches hold their new
            // values.
            ControlPointsChanged?.Invoke();
        }
        protected virtual List<Vector3> RecalculateActualPoints()
        {
            var points=new List<Vector3>(_controlPoints);  
            //Interpolate & Simplify model nonetheless
            points=ApplyEase(points);
            if (simplification!=0) 
            { 
                // Closed variant: ApplyEase uses its default isClosed true, and the tolerance is
                // capped at HACK_SimplificationClamp.
                var simplePoints=PolylineSimplify.SimplifyPoints(points,Mathf.Clamp(simplification,0,HACK_SimplificationClamp));
                //replace points only if the simplification does not destroy it
                if(MPath.IsValid(simplePoints)) points=simplePoints;
            } 
            return points;
        }
        protected virtual void Reset()
        {
            // Unity calls Reset when the component is added or reset from the inspector; the 50 by
            // 50 rectangle made at Vector3.zero goes through world-to-local conversion, so it is
            // placed relative to the world origin, not this object.
            SetControlPoints(Construct.MakeRectangle(Vector3.zero,50,50));
        }
        
        
        //Lifecycle
        protected virtual void OnDrawGizmos()
        {
            //Call to reload shape when parent changes
            if (localPoints == null) return;

            Visualizer.basics(eVisType.Gizmo).Path(GetActualPoints(), shapeColor*0.8f,true);
        }
        private void OnEnable()
        {
            // Only in the editor outside play mode; in play mode the caches keep their serialized
            // values.
            if (!Application.isEditor || Application.isPlaying) return;
            // With no control points Reset seeds the rectangle; the rebuild below then refreshes
            // the world-space caches from the current transform.
            if (_controlPoints.IsNullOrEmpty()) Reset();
            OnControlPointsChanged();
        }
        /// <summary>
        /// Unity calls this after inspector edits, so changing simplification, interpolation or
        /// catmullSlices rebuilds the shape.
        /// </summary>
        protected virtual void OnValidate()
        {
            if (!Application.isEditor || Application.isPlaying) return;
            
            if (_controlPoints == null)
            {
                // A null list is only replaced here; the caches are not rebuilt on this call.
                _controlPoints=new List<Vector3>();
            }
            else
            {
                OnControlPointsChanged();
            }
        }
        
        
        
        public void AddPoint(Vector3 pos)
        {
            // pos is a world position; it is stored in local space at the end of the list.
            _controlPoints.Add(toLocalspace(pos));
            OnControlPointsChanged();
        }
        
        public void AddPointAtStart(Vector3 pos)
        {
            // Same conversion as AddPoint, but the point goes to index 0.
            _controlPoints.Insert(0,toLocalspace(pos));
            OnControlPointsChanged();
        }

        public void RemovePoint()
        {

            if (controlPointsCount > 0)
            {
                // Removes the last control point; an empty path only logs a warning and raises no
                // event.
                _controlPoints.RemoveAt(_controlPoints.Count-1);
                OnControlPointsChanged();
            }
            else
            {
                Debug.LogWarning("No points left in shape");
            }
        }

        public virtual void SetControlPoints(List<Vector3> newPoints, bool arePointsLocal = false)
        {
            // A fresh list is assigned before newPoints is read, so newPoints may be the list from
            // GetControlPoints(false) itself and the loop still reads the old points.
            _controlPoints=new List<Vector3>();
            for (int i = 0; i < newPoints.Count; i++)
            {
                // Example: with the object at (10,0,0) and no rotation or scale, a world point
                // (12,0,0) is stored as (2,0,0).
                _controlPoints.Add(arePointsLocal ? newPoints[i] : toLocalspace(newPoints[i]));
            }
        
            OnControlPointsChanged();
        }
        
        
    }
}
