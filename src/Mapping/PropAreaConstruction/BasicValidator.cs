/*
 * Rejects a placement whose translation lies off the map; subclasses add checks by overriding
 * CheckValidity.
 */
namespace meldefen.Mapping.PropAreaConstruction
{
	using UnityEngine;

	public class BasicValidator : IValidator
	{
		public bool IsValid(Matrix4x4 trMatrix)
		{
			return CheckValidity(trMatrix);
		}

		protected virtual bool CheckValidity(Matrix4x4 trsMatrix)
		{
			if (!MapInfo.IsPointOnMap(trsMatrix._T())) return false;
			
			
			return true;
		}
	}
}
