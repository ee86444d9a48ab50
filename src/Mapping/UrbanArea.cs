/*
 * Builds the urban content of a map area. Generate takes the urban shapes and computes one
 * building distribution along streets. It reuses that proposal for buildings, debris, trees placed
 * around it and ground decals under each placed point, then adds a navigation object marking the
 * shapes as urban. Each stage returns GameObjects that are collected into one list.
 */
using UnityEngine;
using System.Collections.Generic;
using meldefen.Meshing;
using Priority_Queue;
using meldefen.Math3d;
using meldefen.Regiments;
using meldefen.Mapping.PropAreaConstruction;

namespace meldefen.Mapping
{
	public class UrbanArea : AreaBase
	{
        public UrbanAreaParameters parameters;

        public override string prefix { get { return "Urban_"; } }

        protected override void Reset()
        {
            base.Reset();
            areaColor = Color.yellow;
        }

        public override List<GameObject> Generate()
        {
            var gos = new List<GameObject>();

            var urbanShapes = GetMShapes(AreaDataAggregator.active.ProcessUrban);
            
            // This single proposal feeds every later stage, so buildings, debris, trees and decals
            // stay consistent with each other.
            var distribProposal = GenerateDistributionProposal(urbanShapes);

            gos.Add(ConstructBuildings(prefix + "Buildings", distribProposal));

            gos.Add(AreaUtils.ConstructDebris(prefix + "Debris", parameters.debris.AsList(), distribProposal, 3f));

            gos.Add(ConstructTrees(prefix + "Trees", distribProposal));

            gos.AddRange(ConstructUrbanDecals(distribProposal));

            gos.Add(NavShapes.Make(eNavType.Urban, urbanShapes).gameObject);

            return gos;
        }


        protected virtual List<DistributorResult> GenerateDistributionProposal(List<MShape> urbanShapes)
        {
            var validator = new UrbanValidator();

            var streetDistributor = new ByStreetDistributor(urbanShapes, parameters.buildings, validator);
            // The street settings are applied before Distribute is called, and the min and max
            // offsets become one FloatRange.
            streetDistributor.SetStreetParameters(parameters.buildingRowCount, parameters.roadExtraWidth, new FloatRange(parameters.nextPosMinOffset, parameters.nextPosMaxOffset), parameters.basePlacementChance);
            return streetDistributor.Distribute();
        }


        protected virtual GameObject ConstructBuildings(string name, List<DistributorResult> distribProposal)
        {
            var builder = new LODChunker(parameters.buildings);
            return builder.GenerateChunks(name, distribProposal);
        }

        protected virtual GameObject ConstructTrees(string name, List<DistributorResult> originalProposal)
        {
            var validator = new TreeValidator();

            var treeDistributor = new ByProposalDistributor(originalProposal, 0.45f, 0.8f, parameters.treeParameters, false, validator);
            // Trees are placed with identity rotation.
            treeDistributor.rotationMode = DistributorBase.eRotationMode.Identity;
            var areaProposal = treeDistributor.Distribute();

            var builder = new LODChunker(parameters.treeParameters);
            return builder.GenerateChunks(name, areaProposal);
        }

        protected virtual List<GameObject> ConstructUrbanDecals(List<DistributorResult> originalProposal)
        {
            var mShapeList = new List<MShape>();
            foreach (var dResult in originalProposal)
            {
                foreach (var dpt in dResult.DPts)
                {
                    var trs = dpt.combinedTRS;
                    var pts = Construct.MakeRectangle(Vector3.zero, 1, 1);
                    // The rectangle built at the origin is moved and turned by the point's TRS and
                    // scaled by its scale times 2.5, so a point of scale 2 gives a footprint 5
                    // times the base rectangle.
                    Modify.TransformPoints(pts, Matrix4x4.TRS(trs._T(), trs._R(), trs._S() * 2.5f));
                    mShapeList.Add(new MShape(pts));
                }
            }

            // One decal footprint for each distributed point, across all results, is handed on
            // together with the decal materials.
            return AreaUtils.ConstructUrbanDecals(mShapeList, parameters.urbanDecalMats);
        }
	}
}
