/*
 * Builds power lines along each open map path: control points become oriented transforms, props
 * are placed on a raised copy of those transforms, and a wire rig is instantiated at each unraised
 * transform. Wire points from all rigs are grouped by id into one LineRenderer each, with sag
 * added between consecutive pylons. Generate returns two objects per path, props first and wires
 * second, and returns an empty list when the area has no open paths.
 */
using meldefen.Mapping.Markup.MapPaths;
using meldefen.Mapping.PropAreaConstruction;

using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Mapping
{
  public class PowerlineArea : AreaBase
  {
    public PowerlineAreaParameters parameters;
    public override string prefix { get {
        return "Powerline_"; } }

    public override List<GameObject> Generate()
    {
      List<GameObject> outObjects = new List<GameObject>();

      List<MapOpenPath> openPaths = GetMapPaths<MapOpenPath>();
      if (openPaths.IsNullOrEmpty())
        return outObjects;

      foreach (var open in openPaths)
      {
        var name = open.name;

        List<Vector3> cpts = open.GetControlPoints();
        List<Matrix4x4> trses = GetTRSes(cpts);
        MapHeightQueries.AlignPoints(trses, 0.0f);

        // Props use this raised copy. The wires below are built from the unraised trses, so rig
        // positions do not include HACK_pullOutOfGround.
        List<Matrix4x4> pulledTrses = HACK_pullUp(trses);
        var propsGO = new GameObject("PowerLineProps_" + name);
        propsGO.layer = GLOBALS.LAYER_MAPPROPS_BIT_OFFSET;

        outObjects.Add(propsGO);
        var propsLOD = propsGO.AddComponent<PropAreaConstruction.MapPropLODArray>();
        propsLOD.SetMatrices(parameters.propParams, pulledTrses);

        var wirePoints = AddPowerLines(trses, name);
        outObjects.Add(wirePoints);
      }

      return outObjects;
    }

    /// <summary>
    /// Returns the parent of all rigs and wire lines. Each id from 0 up to the highest id found
    /// gets a line, so an id with no points still gets a LineRenderer with zero positions, because
    /// GetWirePoints returns an empty list for an empty path.
    /// </summary>
    private GameObject AddPowerLines(List<Matrix4x4> trses, string pathName)
    {
      var wiresGO = new GameObject("WireLines_" + pathName);
      wiresGO.layer = GLOBALS.LAYER_MAPPROPS_BIT_OFFSET;

      var wirePoints = new List<PowerlineWirePoint>();

      for (int i = 0; i < trses.Count; i++)
      {
        var rigGO = Instantiate(parameters.wireRig, wiresGO.transform);
        rigGO.transform.SetTRS(trses[i]);

        // Points are appended rig by rig in path order, and FindAll keeps that order, so each wire
        // runs from pylon to pylon along the path.
        wirePoints.AddRange(rigGO.GetComponentsInChildren<PowerlineWirePoint>());
      }

      var maxDesignator = wirePoints.Max(wp => wp.id);

      for (int i = 0; i <= maxDesignator; i++)
      {
        var wireLineGO = new GameObject("WireLine_" + i + "_" + pathName);
        wireLineGO.transform.SetParent(wiresGO.transform);

        wireLineGO.layer = GLOBALS.LAYER_MAPPROPS_BIT_OFFSET;

        var sourcePath = wirePoints.FindAll(wp => wp.id == i).Select(wp => wp.position).ToArray();
        var wirePath = GetWirePoints(sourcePath).ToArray();

        var lr = wireLineGO.AddComponent<LineRenderer>();
        lr.startWidth = parameters.wireWidth;
        lr.endWidth = parameters.wireWidth;
        lr.material = parameters.wireMat;
        lr.startColor = parameters.wireColor;
        lr.endColor = parameters.wireColor;
        lr.enabled = true;
        lr.textureMode = LineTextureMode.Tile;
        lr.alignment = LineAlignment.View;
        lr.loop = false;
        lr.useWorldSpace = true;
        lr.numCornerVertices = 6;
        lr.positionCount = wirePath.Count();
        lr.SetPositions(wirePath);

      }

      return wiresGO;
    }

    /// <summary>
    /// The first transform looks toward the second point, and the last looks back from the point
    /// before it. Each inner point takes the rotation halfway between its incoming and outgoing
    /// segment directions, so a pylon at a bend sits between its two spans.
    /// </summary>
    private List<Matrix4x4> GetTRSes(List<Vector3> points)
    {
      if (points.Count < 2)
        throw new UnityException("PowerLine Exception: less than 2 points available");

      var trses = new List<Matrix4x4>();
      trses.Add(Matrix4x4.TRS(points.First(),
                              WPUtils.LookRotation(points[1] - points[0])._Y(),
                              Vector3.one));


      for (int i = 1; i < points.Count - 1; i++)
      {
        var rotA = WPUtils.LookRotation(points[i] - points[i - 1])._Y();
        var rotB = WPUtils.LookRotation(points[i + 1] - points[i])._Y();
        var rot = Quaternion.Lerp(rotA, rotB, 0.5f);

        trses.Add(Matrix4x4.TRS(points[i], rot, Vector3.one));
      }

      trses.Add(Matrix4x4.TRS(points.Last(), WPUtils.LookRotation(points.Last() - points[points.Count - 2])._Y(), Vector3.one));
      return trses;
    }

    private List<Matrix4x4> HACK_pullUp(List<Matrix4x4> points)
    {
      List<Matrix4x4> outPoints = new List<Matrix4x4>();
      for (int i = 0; i < points.Count; i++)
        outPoints.Add(points[i].CopySetT(points[i]._T() + parameters.HACK_pullOutOfGround * Vector3.up));
      return outPoints;
    }

    private List<Vector3> GetWirePoints(Vector3[] sourcePath)
    {
      List<Vector3> wirePoints = new List<Vector3>();
      for (int i = 0; i < sourcePath.Length - 1; i++)
      {
        var newPos = sourcePath[i];
        var nextPos = sourcePath[i + 1];

        var extraPts = meldefen.Math3d.PathUtils.GetPointsAlongPath(newPos, nextPos, parameters.wireExtraPointStep);
        for (int j = 0; j < extraPts.Count; j++)
        {
          // Sag grows with distance to the nearer pylon, and Mathf.Lerp clamps t at 1. With
          // wireSag 2 and wireSagDist 10, a point 5 from the nearer end drops 1 and a point 15
          // away drops the full 2, so the middle of a long span is flat.
          var minDist = Mathf.Min(extraPts[j].DistTo(newPos), extraPts[j].DistTo(nextPos));
          extraPts[j] = extraPts[j].CopySetY(extraPts[j].y - Mathf.Lerp(0.0f, parameters.wireSag, minDist / parameters.wireSagDist));
        }
        wirePoints.AddRange(extraPts);
      }

      return wirePoints;
    }
  }
}
