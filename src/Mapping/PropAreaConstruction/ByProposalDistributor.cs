/*
 * Re-scatters objects around the points of an earlier distribution. For every point in every
 * proposed result it rolls against chanceToSpawn and picks a random distributable. It then either
 * copies the proposal's combined TRS or builds a new one from a fresh rotation, a shifted position
 * and the recipient's own size. Everything goes through AddTRS, so validation and map alignment
 * still apply.
 */
using System.Collections.Generic;
using meldefen.Mapping.Markup;
using UnityEngine;
using Random = UnityEngine.Random;

namespace meldefen.Mapping.PropAreaConstruction
{
	public class ByProposalDistributor : DistributorBase, IDistributor
	{
		protected List<DistributorResult> proposal;
		
		protected float chanceToSpawn;
		protected float scatterPercent;
		protected bool useOriginalTRS;

		public ByProposalDistributor(List<DistributorResult> proposal, float scatterPercent, float chanceToSpawn, List<IDistributable> distribParameter, bool useOriginalTRS,IValidator validator = null)
		{
			this.validator = validator;
			this.proposal = proposal;
			this.useOriginalTRS = useOriginalTRS;
			this.chanceToSpawn = chanceToSpawn;
			this.scatterPercent = scatterPercent;
	
			distributables = distribParameter;
		}

		public List<DistributorResult> Distribute()
		{
			InitResultsList();

			foreach (DistributorResult result in proposal)
			{
				for (int index = 0; index < result.DPts.Count; index++)
				{
					if (SpawnRoll())
					{
						IDistributable recipient = GetRandomObject();
						
						Matrix4x4 objectTRS = result.DPts[index].combinedTRS;
					
						Quaternion rot = useOriginalTRS ? objectTRS._R() : GetRotation();

						Vector3 pos = useOriginalTRS ? objectTRS._T() : GetOffsettedPosition(objectTRS);
						
						Vector3 scale = useOriginalTRS ? objectTRS._S() : recipient.distribSize;
						
						AddTRS(recipient, Matrix4x4.TRS(pos, rot, scale));
					}
				}
			}
			
			return distribResults;
		}

		protected virtual Vector3 GetOffsettedPosition(Matrix4x4 objectTRS)
		{
			Vector3 size = objectTRS._S() / 2f;
			
			// The offset is half the source scale plus up to scatterPercent of that half, toward
			// +x and +z: scale (4,1,6) with scatterPercent 0.5 gives an x offset of 2 to 3 and a z
			// offset of 3 to 4.5.
			float xOffset = (size.x) + size.x * Random.Range(0f, scatterPercent);
			float zOffset = (size.z) + size.z * Random.Range(0f, scatterPercent);

			Vector3 scatterOffset = new Vector3(xOffset, 0, zOffset);

			return MapHeightQueries.GetAlignedPosition(objectTRS._T() + scatterOffset, false);
		}

		protected virtual bool SpawnRoll()
		{
			// Random.value lies in [0,1], so a chanceToSpawn of 1 or more always passes.
			return Random.value <= chanceToSpawn;
		}
		
	}
}
