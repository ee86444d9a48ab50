/*
 * A network of MapPathNode children joined by undirected MapPathConnections. On enable it rebuilds
 * its node list from child objects and registers with MapPathNetworkManager, and it unregisters on
 * disable. GetActualPaths walks the connections into chains of node world positions, then eases
 * each chain as an open line and simplifies it; the gizmo draws either those chains or the raw
 * connection lines.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Mapping.Markup.MapPaths
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(MapPathNetworkTools))]
    public class MapPathNetwork : MapPathBase
    {
	    public bool showActualPaths = true;
	    
	    [SerializeField]
	    public List<MapPathNode> nodes = new List<MapPathNode>();
	    [SerializeField]
    	public List<MapPathConnection> connections=new List<MapPathConnection>();
    	
    	
    	
    	//Initial Crawl
	    private void OnEnable()
	    {
		    // The list is rebuilt from the hierarchy, so a node dropped by RemoveNode whose object
		    // still exists comes back here, without its connections.
		    nodes = GetComponentsInChildren<MapPathNode>().ToList();
		    
		    //Register in manager
		    MapPathNetworkManager.active.Register(this);
	    }

	    private void OnDisable()
	    {
		    //Unregister in manager
		    MapPathNetworkManager.active.Unregister(this);
	    }

	    /// <summary>
	    /// Actual locations of nodes in worldspace
	    /// </summary>
	    /// <param name="inWorldspace"></param>
	    /// <returns></returns>
	    public List<Vector3> GetNodes(bool inWorldspace = true)
	    {
		    var points=new List<Vector3>();

		    for (int i = 0; i < nodes.Count; i++)
		    {
			    points.Add(inWorldspace ? nodes[i].worldPos : nodes[i].localPos);
		    }

		    return points;
	    }

	    /// <summary>
	    /// The series of points that describe the shape of the paths in this network (in worldspace)
	    /// </summary>
	    /// <returns></returns>
	    public virtual List<MPath> GetActualPaths(bool inWorldspace=true)
	    {
		    // Working copies: the walks consume connections and remove end nodes without touching
		    // the network's own lists.
		    var remainNodes = new List<MapPathNode>(nodes);
		    var remainConnections = new List<MapPathConnection>(connections);
		    List<MPath> outPaths = new List<MPath>();
		    
		    //Fill up remaining
		    while (remainNodes.Count>0)
		    {
			    // Each walk removes exactly one node, so the loop ends after at most nodes.Count
			    // walks. Only the end node of a walk is removed: for A-B and B-C, starting at C
			    // gives C, B, A, and then C and B each start a single-point walk, kept only if
			    // MPath.isValid accepts it.
			    var node = remainNodes.Last();
			    var path=new MPath();
			    FillPath(node, path, remainNodes, remainConnections);
			    if (path.isValid)
			    {
				    PostProcessPath(path);
				    outPaths.Add(path);
			    }
		    }

		    return outPaths;
	    }

	    private void FillPath(MapPathNode node, MPath path,List<MapPathNode> remainNodes, List<MapPathConnection> remainCons)
	    {
		    path.Add(node.worldPos);
		    
		    // Follows the first unused connection touching this node, and at a branch the other
		    // edges are left for later walks; a ring A-B, B-C, C-A returns to its start, giving C,
		    // B, A, C.
		    var connection=remainCons.Find(c => c.Has(node));
		    if (connection == null) {
			    //End of path
			    remainNodes.Remove(node);
			    return;
		    }
		    remainCons.Remove(connection);
		    var otherNode=connection.Other(node);
		    // The recursion depth equals the number of points in the chain.
		    FillPath(otherNode, path, remainNodes,remainCons);
	    }
	    
	    private void PostProcessPath(MPath path)
	    {
		    // Chains are eased as open lines and then simplified with the unclamped value.
		    path.SetPoints(ApplyEase(path.points, false));
		    if (simplification != 0)
			    path.SetPoints(PolylineSimplify.SimplifyPoints(path.points, simplification));
	    }
	    
	    public MapPathNode AddNode()
	    {
		    return AddNode(Vector3.zero);
	    }
	    public MapPathNode AddNode(Vector3 pos)
	    {
		    var node = MapPathNode.MakeMapPoint(pos, shapeColor, transform);
		    nodes.Add(node);
		    return node;
	    }

	    public void ToggleConnection(MapPathNode nodeA, MapPathNode nodeB)
	    {
		    // Both nodes must belong to this network; an existing connection in either order is
		    // removed, otherwise one is added, and toggling a node with itself reaches the
		    // constructor, which throws.
		    if (!nodes.Contains(nodeA) || !nodes.Contains(nodeB)) 
			    throw new UnityException("Connection failed: Connecting nodes from different networks");
		    var connection=connections.Find(c=>c.Has(nodeA,nodeB));
			if (connection != null)
			{
				connections.Remove(connection);
				return;
			}
			connections.Add(new MapPathConnection(nodeA, nodeB));
	    }

	    public void RemoveNode(MapPathNode node)
	    {
		    // Connections to the node are removed too; its GameObject is left in place.
		    nodes.Remove(node);
		    connections.RemoveAll(c => c.Has(node));
	    }

	    //Gizmos
	    protected virtual void OnDrawGizmos()
	    {
		    if (showActualPaths)
		    {
				var actualPaths=GetActualPaths();
				for (int i = 0; i < actualPaths.Count; i++)
				{
					Visualizer.basics(eVisType.Gizmo).Path(actualPaths[i], shapeColor*0.8f);
				}
		    }
		    else
		    {
				for (int i = 0; i < connections.Count; i++)
				{
					MapPathConnection con = connections[i];
					// Raw mode draws each connection as a straight line between the node world
					// positions.
					Visualizer.primitives(eVisType.Gizmo).Line(con.nodeA.worldPos, con.nodeB.worldPos, shapeColor*0.8f);
				}
		    }
		    
	    }

    }
}
