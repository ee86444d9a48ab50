/*
 * A placed transform plus an extra scale; combinedTRS rebuilds the matrix with the same position
 * and rotation, and the scale combined with extraScale, which defaults to one.
 */
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
	public class DistributorPoint
	{
		public Matrix4x4 trs;

		public Vector3 extraScale;

		public Matrix4x4 combinedTRS
		{
			get
			{
				return Matrix4x4.TRS(
					trs._T(),
					trs._R(), 
					trs._S().ScaleBy(extraScale));
			}
		}
		
		public DistributorPoint(Matrix4x4 trs)
		{
			this.trs = trs;
			this.extraScale = Vector3.one;
		}
		
		public DistributorPoint(Matrix4x4 trs, Vector3 extraScale)
		{
			this.trs = trs;
			this.extraScale = extraScale;
		}
		
	}
}
