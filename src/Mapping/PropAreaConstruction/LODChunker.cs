/*
 * Turns distribution results into LOD prop objects under a folder object. Each result that has
 * points and matches one of the parameter sets given to the constructor gets a child carrying a
 * MapPropLODArray, with one matrix per point. One reaction object per matrix is added when the
 * first LOD level's chunkable has reaction parameters.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Mapping.Markup.MapPaths;
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
	public class LODChunker 
	{
		protected List<LODPropParameters> lodProps;

		/// <summary>
		/// Casts every item to LODPropParameters, so an item of any other type makes the cast
		/// throw.
		/// </summary>
		public LODChunker(List<IDistributable> lodProps) : this(lodProps.Select(l => (LODPropParameters)l).ToList()) { }

		public LODChunker(List<LODPropParameters> lodProps)
		{
			this.lodProps = lodProps;
		}

		public GameObject GenerateChunks(string name, List<DistributorResult> distributionProposal)
		{
			if (distributionProposal.IsNullOrEmpty() || distributionProposal.All(dp => dp.DPts.Count == 0))
				return null;
			var chunkFolderGO = new GameObject(name + " Chunks");
			foreach (var proposal in distributionProposal)
			{
				if (proposal.DPts.Count == 0)
					continue;
				// A result whose payload is not one of the constructor's parameter sets produces
				// no chunk and is skipped.
				var lodProp = lodProps.Find(l => l == proposal.distributable);
				if (lodProp == null)
					continue;
				var chunk = MakeChunk(lodProp, proposal);
				chunk.transform.parent = chunkFolderGO.transform;
			}

			return chunkFolderGO;
		}

		protected virtual GameObject MakeChunk(LODPropParameters lodProp, DistributorResult distribution)
		{
			
			// The object name and the reaction parameters come from the first LOD level, so
			// lodLevels must not be empty.
			var chunkable = lodProp.lodLevels[0].chunkable;
			var chunk = new GameObject(chunkable.distribName);
			var arrayLOD = chunk.AddComponent<MapPropLODArray>();
			var endMatricies = ProcessTRSes(lodProp, distribution.DPts);
			arrayLOD.SetMatrices(lodProp, endMatricies);
			if (chunkable.propReactionParams != null)
			{
				foreach (var trs in endMatricies)
				{
					PropReactionCore.MakePropReactGO(chunkable, trs).transform.SetParent(chunk.transform);
				}
			}
			return chunk;
		}

		protected virtual List<Matrix4x4> ProcessTRSes(LODPropParameters lodProp, List<DistributorPoint> dpts)
		{
			// Scale is the point's extraScale combined with the LOD set's visualSize through
			// ScaleBy.
			return dpts.Select(dpt => Matrix4x4.TRS(dpt.trs._T(), dpt.trs._R(),
					dpt.extraScale.ScaleBy(lodProp.visualSize)))
				.ToList();
		}
	}
}
