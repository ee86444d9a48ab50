/*
 * Static helpers that turn area shapes or paths into scenery GameObjects. Each Construct method
 * builds a distributor (by path, by regular area grid, by area density, or from an earlier
 * proposal), gives it a TreeValidator (except the debris builder, which passes none) and an
 * optional per-point post-process, calls Distribute, and passes the result to a chunker that
 * builds the final hierarchy. The TRS post-process methods change scale or rotation per point.
 * ConstructDebris writes the shared static debrisYCap before distributing, so DebrisTRSProc reads
 * the cap from that call.
 */
using meldefen.Mapping.PropAreaConstruction;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace meldefen.Mapping
{
	public static class AreaUtils
	{
		public static List<GameObject> GenerateDrape(string prefix, List<Mesh> meshes, Material drapeMat)
		{
			MeshObjectGenerator fdrapeMOG = new MeshObjectGenerator(prefix + "Drape", GLOBALS.LAYER_DRAPEFX_BIT_OFFSET, meshes, drapeMat);
			List<GameObject> gos = fdrapeMOG.Generate(MeshObjectGenerator.mogType.Renderer, true);
			// Each drape object gets an AutoHideInEditor component.
			gos.ForEach(g => g.AddComponent<AutoHideInEditor>());
			return gos;
		}

		public static GameObject ConstructTreePaths(string name, List<MShape> mShapes, FloatRange treePathStep, float treePathScatter,
			List<IDistributable> distribs, Func<DistributorPoint, DistributorPoint> trsPostProc = null)
		{
			List<MPath> paths = new List<MPath>();
			// Flattens the paths of every shape into one list and delegates to the path overload,
			// so both overloads behave the same after this step.
			paths.AddRange(mShapes.Select(s => s.GetPaths()).ToFlatList());
			return ConstructTreePaths(name, paths, treePathStep, treePathScatter, distribs, trsPostProc);
		}

		public static GameObject ConstructTreePaths(string name, List<MPath> paths, FloatRange treePathStep, float treePathScatter,
			List<IDistributable> distribs, Func<DistributorPoint, DistributorPoint> trsPostProc = null)
		{
			TreeValidator tValid = new TreeValidator();
			// Sets the validator's road and water extent multipliers to .05 for path trees; the
			// area-based builders keep the validator's defaults.
			tValid.roadExtentsMult = .05f;
			tValid.waterExtentsMult = .05f;

			// DPTPostProcessFunc may be null when no trsPostProc is passed; rotation mode is
			// Identity, so any rotation must come from the post-process.
			var res = new ByPathDistributor(paths, distribs, treePathStep, treePathScatter, tValid)
			{
				DPTPostProcessFunc = trsPostProc,
				rotationMode = DistributorBase.eRotationMode.Identity
			}.Distribute();

			LODChunker lodCVC = new LODChunker(distribs);
			return lodCVC.GenerateChunks(name, res);
		}

		public static GameObject ConstructSwampTrees(string name, List<MShape> shapes, float distrStep, float disturb01,
				List<IDistributable> distribs, Func<DistributorPoint, DistributorPoint> trsPostProc = null)
		{
			TreeValidator tValid = new TreeValidator();
			// Same pipeline as ConstructTrees, except that the validator's water check is turned
			// off.
			tValid.checkWater = false;

			var res = new ByAreaRegularDistributor(shapes, distrStep, disturb01, distribs, tValid)
			{
				DPTPostProcessFunc = trsPostProc,
				rotationMode = DistributorBase.eRotationMode.Identity
			}.Distribute();

			LODChunker lodCVC = new LODChunker(distribs);
			return lodCVC.GenerateChunks(name, res);
		}

		public static GameObject ConstructScatteredTrees(string name, float objsPer100m, List<IDistributable> distributables, List<MShape> mShapes,
				Func<DistributorPoint, DistributorPoint> trsPostProc = null)
		{
			TreeValidator tValid = new TreeValidator();

			// objsPer100m is read as a density per hundred meters through
			// eUnitOfMeasure.HundredMeters.
			var res = new ByAreaDistributor(mShapes, objsPer100m, eUnitOfMeasure.HundredMeters, distributables, tValid)
			{
				DPTPostProcessFunc = trsPostProc,
				rotationMode = DistributorBase.eRotationMode.Identity
			}.Distribute();

			LODChunker lodCVC = new LODChunker(distributables);
			return lodCVC.GenerateChunks(name, res);
		}

		public static GameObject ConstructTrees(string name, List<MShape> shapes, float distrStep, float disturb01,
				List<IDistributable> distribs, Func<DistributorPoint, DistributorPoint> trsPostProc = null)
		{
			TreeValidator tValid = new TreeValidator();

			var res = new ByAreaRegularDistributor(shapes, distrStep, disturb01, distribs, tValid)
			{
				DPTPostProcessFunc = trsPostProc,
				rotationMode = DistributorBase.eRotationMode.Identity
			}.Distribute();

			LODChunker lodCVC = new LODChunker(distribs);
			return lodCVC.GenerateChunks(name, res);
		}

		public static GameObject ConstructRocks(string name, List<MShape> shapes, float distrStep, float disturb01,
				List<IDistributable> distribs, Func<DistributorPoint, DistributorPoint> trsPostProc = null)
		{
			TreeValidator tValid = new TreeValidator();

			var res = new ByAreaRegularDistributor(shapes, distrStep, disturb01, distribs, tValid)
			{
				DPTPostProcessFunc = trsPostProc,
				rotationMode = DistributorBase.eRotationMode.Identity
			}.Distribute();

			// Rocks go through IndirectChunker, not LODChunker.
			var chunker = new IndirectChunker();
			return chunker.GenerateChunks(name, res);
		}

		public static DistributorPoint ScaleTRSPostProcess(DistributorPoint dpt, FloatRange scaleRange)
		{
			// One random draw scales every axis by the same factor, e.g. extraScale (1,1,1) with a
			// draw of 1.5 becomes (1.5,1.5,1.5).
			dpt.extraScale *= scaleRange.randomValue;
			return dpt;
		}

		public static DistributorPoint RockTRSPostProcess(DistributorPoint dpt, FloatRange scaleRange)
		{
			dpt.extraScale *= scaleRange.randomValue;
			// A random rotation plus a 0.15 downward shift, post-multiplied so it acts in the
			// point's own local frame.
			Matrix4x4 rotA = Matrix4x4.TRS(Vector3.down * .15f, Random.rotation, Vector3.one);
			dpt.trs *= rotA;
			return dpt;
		}

		/// <summary>
		/// Shared static state: ConstructDebris writes it and DebrisTRSProc reads it, so a direct
		/// call to DebrisTRSProc uses the last value set (3 at start).
		/// </summary>
		static float debrisYCap = 3f;
		public static GameObject ConstructDebris(string name, List<IDistributable> debris, List<DistributorResult> originalProposal, float debrisYCap = 3f)
		{
			AreaUtils.debrisYCap = debrisYCap;
			// Places debris from the points of an earlier distribution result instead of from
			// shapes.
			var res = new ByProposalDistributor(originalProposal, 0, 1f, debris, true, null)
			{
				DPTPostProcessFunc = DebrisTRSProc
			}.Distribute();

			LODChunker lodCVC = new LODChunker(debris);
			return lodCVC.GenerateChunks(name, res);
		}

		public static DistributorPoint DebrisTRSProc(DistributorPoint dpt)
		{
			// Widens x and z by 10% and caps y, e.g. extraScale (2,5,2) with cap 3 becomes
			// (2.2,3,2.2).
			dpt.extraScale = new Vector3(dpt.extraScale.x * 1.1f, Mathf.Min(dpt.extraScale.y, debrisYCap), dpt.extraScale.z * 1.1f);
			return dpt;
		}

		public static List<GameObject> ConstructUrbanDecals(List<MShape> mShapes, List<Material> urbDecalMats)
		{
			List<GameObject> res = new List<GameObject>();

			// Splits the shapes into as many random sets as there are materials; set i is drawn
			// with material i.
			var shapeSets = mShapes.SplitRandomly(urbDecalMats.Count);
			for (int i = 0; i < shapeSets.Count; i++)
			{
				var mac = new MeshAreaConstructor();
				mac.SetBlendIterations(-5, 1);
				mac.AddShapes(shapeSets[i]);
				// Each set becomes its own mesh batch and decal object named "Decal_" plus its
				// index.
				mac.uvCoordsByMaxBounds = true;
				var meshes = mac.Generate();
				var mogTiles = new MeshObjectGenerator("Decal_" + i, GLOBALS.LAYER_TERRAIN_BIT_OFFSET, meshes, urbDecalMats[i]);
				res.AddRange(mogTiles.Generate(MeshObjectGenerator.mogType.Renderer, true));
			}

			return res;
		}
	}
}
