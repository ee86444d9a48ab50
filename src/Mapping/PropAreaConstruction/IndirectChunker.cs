/*
 * Turns distribution results into scene objects. GenerateChunks makes a folder object and passes
 * each result that has points and an IChunkable payload to Chunkify. Chunkify gets one matrix per
 * point from ProcessTRSes and hands them to MakeChunk, which builds a MapPropArray child and adds
 * one reaction object per matrix when reaction parameters are set.
 */
using System.Collections.Generic;
using System.Linq;     
using meldefen.Mapping.Markup.MapPaths;
using meldefen.Math3d;
using JetBrains.Annotations;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
	public class IndirectChunker
	{
		#region URBAN

		public GameObject GenerateChunks(string name, List<DistributorResult> distributionProposal)
		{
			// Returns null rather than an empty folder when no result has any points, so callers
			// must check for null.
			if (distributionProposal.IsNullOrEmpty() || distributionProposal.All(dp => dp.DPts.Count == 0))
				return null;
			var chunkFolderGO = new GameObject(name + " Chunks");
			foreach (var distribution in distributionProposal)
			{
				// Results whose payload is not IChunkable are skipped without notice, as are
				// results with no points.
				if (distribution.distributable is IChunkable chunkable && distribution.DPts.Count != 0)
					Chunkify(chunkable, distribution)
						.ForEach(c => { c.transform.parent = chunkFolderGO.transform; });
			}

			return chunkFolderGO;
		}

		protected List<GameObject> Chunkify(IChunkable chunkable, DistributorResult distribution)
		{
			var chunks = new List<GameObject>();
			var propName = chunkable.distribName;
			var endMatricies = ProcessTRSes(chunkable, distribution.DPts);
			// Each result produces exactly one chunk, named after the prop with " InstCore" added.
			chunks.Add(MakeChunk(propName + " InstCore", chunkable, endMatricies));
			return chunks;
		}

		protected virtual List<Matrix4x4> ProcessTRSes(IChunkable chunkable, List<DistributorPoint> dpts)
		{
			// Scale is the point's extraScale combined with the chunkable's visualSize through
			// ScaleBy; position and rotation come straight from the point's matrix.
			return dpts.Select(dpt => Matrix4x4.TRS(dpt.trs._T(), dpt.trs._R(),
					dpt.extraScale.ScaleBy(chunkable.visualSize)))
				.ToList();
		}

		protected virtual GameObject MakeChunk(string name, IChunkable chunkable, List<Matrix4x4> trses)
		{
			var chunk = new GameObject(name);
			chunk.layer = chunkable.layer;
			var array = chunk.AddComponent<MapPropArray>();
			array.SetChunkable(chunkable, trses);
			if (chunkable.propReactionParams != null)
			{
				foreach (var trs in trses)
				{
					PropReactionCore.MakePropReactGO(chunkable, trs).transform.SetParent(chunk.transform);
				}
			}

			return chunk;
		}
		#endregion
	}
}
