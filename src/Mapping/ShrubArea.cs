/*
 * Fills shrub areas using the area's shapes after secondary tree processing. Those shapes get a
 * blended overlay mesh, scattered trees, optional bushes and navigation shapes, returned in that
 * order. Generate throws when no tree parameters are assigned.
 */
using meldefen.Mapping.Markup.MapPaths;
using meldefen.Mapping.PropAreaConstruction;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping
{
  public class ShrubArea : AreaBase
  {
    public ShrubAreaParameters parameters;
    public override string prefix { get {
        return "Shrub_"; } }

    public override float GetOpenPathWidth()
    {
      return parameters.openPathWidth;
    }


    protected override void Reset()
    {
      base.Reset();
      areaColor = new Color(0.05f, 0.8f, 0.2f);
    }

    public override List<GameObject> Generate()
    {
      // A null list and an empty list both count as having no tree types.
      if (parameters.treeParameters == null || parameters.treeParameters.Count == 0)
      {
        throw new System.Exception(gameObject.name + " is a tree area with no tree types assigned");
      }

      List<GameObject> goOut = new List<GameObject>();

      // Shapes go through secondary tree processing, and the same
      // shapes feed the mesh, trees, bushes and navigation so all cover one footprint.
      var treeShapes = GetMShapes(AreaDataAggregator.active.ProcessSecondaryTrees);

      var amc = new MeshAreaConstructor();
      amc.SetBlendIterations(parameters.blendOffset, 1);
      amc.AddShapes(treeShapes);
      var treeMeshes = amc.Generate();

      var treeToverlayGen = new MeshObjectGenerator(prefix + "Mesh", GLOBALS.LAYER_TERRAIN_BIT_OFFSET, treeMeshes, parameters.areaMat);
      goOut.AddRange(treeToverlayGen.Generate(type: MeshObjectGenerator.mogType.Renderer));

      if (!parameters.treeParameters.IsNullOrEmpty())
      {
        // Trees and bushes are scattered over the same shapes, each with its own step and
        // disturbance. Each distributor point's transform is scaled by the matching scale
        // modifier.
        goOut.Add(AreaUtils.ConstructTrees(prefix + "Trees", treeShapes, parameters.treeDistribStep, parameters.treeDisturb01, parameters.treeParameters,
          dpt => AreaUtils.ScaleTRSPostProcess(dpt, parameters.treeScaleMod)));
      }

      if (!parameters.bushParameters.IsNullOrEmpty())
      {
        goOut.Add(AreaUtils.ConstructTrees(prefix + "Bushes", treeShapes, parameters.bushDistribStep, parameters.bushDisturb01, parameters.bushParameters,
          dpt => AreaUtils.ScaleTRSPostProcess(dpt, parameters.bushScaleMod)));
      }

      goOut.Add(NavShapes.Make(parameters.navType, treeShapes).gameObject);

      return goOut;
    }
  }
}
