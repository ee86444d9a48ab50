/*
 * Plants an orchard: each area shape is filled with parallel rows of one randomly chosen tree
 * type, the trees are grouped into LOD chunks, and a strip decal along each row is meshed and
 * draped.
 */
using meldefen.Mapping.PropAreaConstruction;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping {
    public class OrchardArea : AreaBase {
        public OrchardAreaParameters parameters;
        public override string prefix { get { return "Orchard_"; } }

        protected override void Reset() {
            base.Reset();
            areaColor = new Color(.7f, 1, 0);
        }

        public override List<GameObject> Generate() {
            List<GameObject> res = new List<GameObject>();
            // A missing or empty tree list stops generation with an exception that names the
            // object.
            if (parameters.treeParameters == null || parameters.treeParameters.Count == 0)
                throw new System.Exception(gameObject.name + " is a tree area with no tree types assigned");
            List<MShape> shapes = GetMShapes(AreaDataAggregator.active.ProcessSecondaryTrees);

            MeshAreaConstructor mac = new MeshAreaConstructor();
            mac.SetBlendIterations(parameters.shapeOffset, 1);
            TreeValidator tv = new TreeValidator();
            List<DistributorResult> treeObjs = new List<DistributorResult>();
            foreach (MShape s in shapes) {
                Quaternion angle = QuaternionExtensions.GetRandomFixedRotation(16);
                // Hedge and row spacing are each scaled by a random factor between 0.8 and 1.2,
                // drawn separately for each shape; a hedge distance of 5 gives a spacing between 4
                // and 6.
                float dist = Random.Range(.8f, 1.2f) * parameters.distBetweenHedges;
                float distRow = Random.Range(.8f, 1.2f) * parameters.distBetweenRows;
                var rs = new RegularStrips(s, angle, distRow, segmentLength: 500);
                List<MPath> strips = rs.strips;
                IDistributable randTreeType = parameters.treeParameters.GetRandom();
                // The same value at both ends of the range gives every tree in this shape one
                // fixed spacing along its row.
                ByPathDistributor bpd = new ByPathDistributor(strips, randTreeType.AsList(), new FloatRange(dist, dist), parameters.scatter, tv);
                // Trees keep identity rotation; only their scale varies, through
                // TreeTRSPostProcess.
                bpd.rotationMode = DistributorBase.eRotationMode.Identity;
                bpd.DPTPostProcessFunc = TreeTRSPostProcess;
                List<DistributorResult> orchardTrees = bpd.Distribute();
                treeObjs.AddRange(orchardTrees);

                // Each strip is treated as an open path and widened by rowDecalWidth into a row
                // decal shape for the mesh.
                ShapeOffset so = new ShapeOffset(parameters.rowDecalWidth);
                so.AddPaths(strips, ShapeOffset.eAddType.OpenPath);
                so.Execute();
                mac.AddShapes(so.result_mShapes);
            }

            LODChunker lodc = new LODChunker(parameters.treeParameters);
            GameObject trees = lodc.GenerateChunks(prefix, treeObjs);
            res.Add(trees);

            List<Mesh> meshes = mac.Generate();

            MeshObjectGenerator mog = new MeshObjectGenerator(prefix + "Mesh", GLOBALS.LAYER_TERRAIN_BIT_OFFSET, meshes, parameters.rowMat);
            List<GameObject> rowPass = mog.Generate(MeshObjectGenerator.mogType.Renderer, true);
            res.AddRange(rowPass);

            List<GameObject> drapePass = AreaUtils.GenerateDrape(prefix, meshes, parameters.drapeMat);
            res.AddRange(drapePass);

            return res;
        }

        DistributorPoint TreeTRSPostProcess(DistributorPoint dpt) {
            // Multiplies each tree's existing extra scale by a fresh random value from
            // treeScaleMod.
            dpt.extraScale *= parameters.treeScaleMod.randomValue;
            return dpt;
        }
    }
}
