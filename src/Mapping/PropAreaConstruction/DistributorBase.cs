/*
 * Shared machinery for distributors. InitResultsList creates one empty result per distributable
 * and must run before any AddTRS. AddTRS is the single path by which a placement is accepted: it
 * validates the transform, optionally snaps it to map height, applies the optional post-process,
 * then records the point both in the matching result and in the flat DPts list. GetRotation
 * supplies the rotation variant chosen by rotationMode.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Math3d;

namespace meldefen.Mapping.PropAreaConstruction
{
	public abstract class DistributorBase
	{
		//Distributables
		protected List<IDistributable> distributables;
		
		protected List<DistributorResult> distribResults;

		//Positions+Rotations list corresponding to distributables
		public List<DistributorPoint> DPts { get; protected set; } = null;

		//TRS is checked against this validator
		protected IValidator validator;
		
		// PostProcess
		public System.Func<DistributorPoint, DistributorPoint> DPTPostProcessFunc { get; set; } = null;

		// RotationSettings
		public enum eRotationMode { Identity, Fixed4, Fixed16, Random }
		public eRotationMode rotationMode = eRotationMode.Fixed16;

		//Position align
		public bool alignToMap = true;

		protected virtual IDistributable GetRandomObject()
		{
			return distributables.GetRandom();
		}
		
		protected IDistributable FindDistributable(GameObject prefab)
		{
			IDistributable distribComponent = prefab.GetComponentInChildren<IDistributable>();
			if (distribComponent == null) throw new System.Exception($"{prefab.name} contains no distributable object");
			return distribComponent;
		}

		protected void InitResultsList()
		{
			DPts = new List<DistributorPoint>();
			distribResults = new List<DistributorResult>();

			foreach (IDistributable d in distributables)
			{
				distribResults.Add(new DistributorResult(d));
			}
			
		}

		protected virtual void AddTRS(IDistributable distribObj, Matrix4x4 trs)
		{
			// Validation sees the unaligned transform; snapping to map height happens only after
			// it passes.
			if (validator != null)
			{
				if(!validator.IsValid(trs)) return;
			}

			if (alignToMap)
			{
				trs = Matrix4x4.TRS(MapHeightQueries.GetAlignedPosition(trs._T(), false), trs._R(), trs._S());
			}

			DistributorPoint dpt = new DistributorPoint(trs);
			
			if (DPTPostProcessFunc != null) dpt = DPTPostProcessFunc(dpt);
			
			// The result is found by reference to the distributable: one not passed to
			// InitResultsList makes Find return null and the call throw, and a distributable
			// listed twice fills only its first result.
			distribResults.Find(r => r.distributable == distribObj).Add(dpt);
			
			DPts.Add(dpt);
		}
		
		protected virtual Quaternion GetRotation()
		{
			switch (rotationMode)
			{
				case eRotationMode.Identity: return Quaternion.identity;
				case eRotationMode.Fixed4: return QuaternionExtensions.GetRandomFixedRotation(4);
				case eRotationMode.Fixed16: return QuaternionExtensions.GetRandomFixedRotation(16);
				case eRotationMode.Random: return Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0);
				default: throw new System.ArgumentException();
			}
		}
	}
}
