/*
 * Builds scene objects from geometry. Each builder simplifies the points with its own
 * simplification value, checks them, creates a GameObject under an optional parent, and copies
 * simplification and interpolation onto the new component before it sets the control points, so
 * the first rebuild already uses those settings. ParsePack splits an MPack into closed paths
 * (shapes with their holes, and closed paths of enough area) and open paths. Path and hole objects
 * also get MapPathTools, while a path network gets one node per point, joined in sequence.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Mapping.Markup.MapPaths
{
    public class MapPathMaker
    {
	    /// <summary>
	    /// Closed paths taken from pack.paths with a surface area below this are skipped; shapes
	    /// from pack.shapes are not checked against it.
	    /// </summary>
	    private const float absoluteMinArea = 0.100f;

	    public eInterpolation easeType;
        public float simplification;
        /// <summary>
        /// With the defaults, points are simplified with 5 and no easing is applied.
        /// </summary>
        public MapPathMaker(float simplification=5, eInterpolation easeType = eInterpolation.None)
        {
            this.easeType=easeType;
            this.simplification = simplification;
        }

        public void ParsePack(MPack pack, Transform parentTr = null)
        {
            ParsePack(pack,true,true,out _, out _,parentTr);
        }
        public void ParsePack(MPack pack, out List<MapClosedPath> closedPaths, out List<MapOpenPath> openPaths, Transform parentTr = null) 
        {
            ParsePack(pack,true,true, out closedPaths, out openPaths,parentTr);
        }
        public void ParsePack(MPack pack,bool allowClosed, bool allowOpen, out List<MapClosedPath> closedPaths, out List<MapOpenPath> openPaths, Transform parentTr = null)
        {
            closedPaths = new List<MapClosedPath>();
            openPaths = new List<MapOpenPath>();
            if (allowClosed)
            {
	            // Shapes are read only when closed paths are allowed; each becomes a closed path
	            // carrying its holes.
	            foreach (var shape in pack.shapes)
	            {
		            if (TryParseShape(shape, out var mapPath, parentTr)) closedPaths.Add(mapPath);
	            }
            }
            
            //MPath to closed or open map path
            foreach (var path in pack.paths)
            {
	            if (!path.isValid)
	            {
		            // Invalid paths are logged and dropped before any area check.
		            Debug.Log("Invalid path discarded by MapPathMaker");
		            continue;	
	            }
	            
	            
	            //Creation restrictions
	            var areaTooSmall = path.isClosed && Queries.GetSurfaceArea(path.points) < absoluteMinArea;
	            
	            //Closed map shape
	            if (path.isClosed & allowClosed && !areaTooSmall)
                {
                    // The two branches are exclusive on isClosed, so each valid path yields at
                    // most one map path; a closed path under the minimum area is dropped rather
                    // than made open, and closed paths from pack.paths get no holes.
                    if(TryMakePath(path.points, out var mapPath, parentTr)) closedPaths.Add(mapPath);
                }

                //Open map path/shape
                if (!path.isClosed & allowOpen)
                {
                    if (TryMakeOpenPath(path, out var mapPath, parentTr)) openPaths.Add(mapPath);
                }
            }
            
        }

        public bool TryParseShape(MShape shape, out MapClosedPath closedPath, Transform parentTr = null)
        {
	        //Boundary
	        if(!TryMakePath(shape.boundary, out closedPath, parentTr)) return false;
	        //Holes
	        foreach (var holePath in shape.holes)
	        {
		        // Holes that fail validation are skipped without changing the result, so true
		        // means only that the boundary was built.
		        TryMakeHole(holePath.points,out var mapHole,closedPath);
	        }

	        return true;
        }
        
        /// <summary>
        /// A closed path.
        /// Note that shapes can consist of multiple paths. 
        /// These extra paths can be added as paths that can be framed around and automatically become holes
        /// </summary>
        public bool TryMakePath(List<Vector3> points, out MapClosedPath mapPath, Transform parentTr = null)
        {
	        mapPath = null;
	        //Simplification
	        points = Simplify(points);	        
	        // Simplification runs before validation, so points that simplify down to an invalid
	        // path are rejected even if the input was valid.
	        if(!MPath.IsValid(points)) return false;
	        
	        //build path
	        var go = MakeBasicGO("MapPath " + WPUtils.GetRandomID("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ"),parentTr);
	        mapPath = go.AddComponent<MapClosedPath>();
	        mapPath.simplification = simplification;
	        mapPath.interpolation = easeType;
	        // Points are world positions; SetControlPoints stores them relative to the new object,
	        // which MakeBasicGO leaves at the world origin.
	        mapPath.SetControlPoints(points);
	        
	        //Add path tools
            go.AddComponent<MapPathTools>();

            // A MapClosedPath converts to bool through UnityEngine.Object's implicit operator,
            // true while the component exists.
            return mapPath;
        }
        public bool TryMakeHole(List<Vector3> points, out MapHole mapHole, MapPath parentPath)
        {
	        mapHole = null;
	        //Simplification
	        points = Simplify(points);	        
	        if(!MPath.IsValid(points)) return false;
	        
	        //build path
	        var go = MakeBasicGO("MapHole " + WPUtils.GetRandomID("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ"),parentPath.transform);
	        // The hole is parented to parentPath, which therefore must be non-null;
	        // MapClosedPath.GetHoles later finds it there.
	        mapHole = go.AddComponent<MapHole>();
	        mapHole.simplification = simplification;
	        mapHole.interpolation = easeType;
	        mapHole.SetControlPoints(points);
	        
	        //Add path tools
            go.AddComponent<MapPathTools>();
            // Same implicit bool conversion as in TryMakePath.
            return mapHole;
        }

        public bool TryMakeOpenPath(MPath path, out MapOpenPath mapPath, Transform parentTr = null)
        {
	        // Only the points are passed on; path.isClosed is not consulted here.
	        return TryMakeOpenPath(path.points, out mapPath, parentTr);

        }
        public bool TryMakeOpenPath(List<Vector3> points, out MapOpenPath mapPath, Transform parentTr = null)
        {
	        mapPath = null;
	        //Simplification
	        points = Simplify(points);	        
	        if(!MPath.IsValid(points)) return false;
	        
	        //build path
	        var go = MakeBasicGO("MapOpenPath " + WPUtils.GetRandomID("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ"),parentTr);
	        mapPath = go.AddComponent<MapOpenPath>();
	        mapPath.simplification = simplification;
	        mapPath.interpolation = easeType;
	        mapPath.SetControlPoints(points);
	        
	        //Add path tools
	        go.AddComponent<MapPathTools>();
	        
	        return true;
        }
        
        
        
        public bool TryMakePathNetwork(List<Vector3> points, out MapPathNetwork network, Transform parentTr = null)
        {
	        network = null;
	        //Simplification
	        points = Simplify(points);	        
	        // A network needs only two points after simplification, not MPath.IsValid.
	        if(points.Count < 2) return false;
	        
	        //build network
	        var go = MakeBasicGO("MapPathNetwork " + WPUtils.GetRandomID("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ"),parentTr);
	        // The fresh object has no child nodes, so nodes starts empty whether or not OnEnable
	        // has run, and nodes[i] below is the node made for points[i].
	        network = go.AddComponent<MapPathNetwork>();
	        //Add nodes
	        for (int i = 0; i < points.Count; i++)
	        {
		        network.AddNode(points[i]);
	        }

	        for (int i = 0; i < points.Count-1; i++)
	        {
		        var nodeA = network.nodes[i];
		        var nodeB = network.nodes[i+1];
		        // Each consecutive pair is new on a fresh network, so toggling adds it: 4 points
		        // give 4 nodes and 3 connections.
		        network.ToggleConnection(nodeA,nodeB);
	        }
	        
	        //Simplify
            network.simplification = simplification;
	        // Set after the nodes exist; the network reads these settings each time it builds its
	        // paths, so the order does not matter here.
	        network.interpolation = easeType;
	        
            return true;
        }

        
        
        //Helpers
        private List<Vector3> Simplify(List<Vector3> points)
        {
	        // Uses the raw value, not capped at HACK_SimplificationClamp as the component rebuilds
	        // are; zero or negative leaves the list as given.
	        if(simplification>0)
	        {
		        return PolylineSimplify.SimplifyPoints(points, simplification);
	        }
	        return points;
        }
        
        
        private GameObject MakeBasicGO(string name, Transform parent)
        {
	        var go=new GameObject(name);
	        if (parent != null)
	        {
		        // SetParent keeps the world position by default, so the new object stays at the
		        // world origin under any parent.
		        go.transform.SetParent(parent);
	        }

	        return go;
        }
        
        
    }
}
