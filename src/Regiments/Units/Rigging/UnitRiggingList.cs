/*
 * Scene component grouping unit parameters, boid rigs and air rigs, so UnitRiggingManager can
 * merge several such lists.
 */
using meldefen.Regiments.Aircraft;
using meldefen.Regiments.Dismounts.Rigging;
using UnityEngine;
using System.Collections.Generic;

namespace meldefen.Regiments.Units.Rigging
{
	public class UnitRiggingList : MonoBehaviour
	{
		public string hint;
		public List<UnitParameters> allParams;
		public List<BoidVisualRig> boidRigs;
		public List<AirUnitVisualRig> airRigs;
	}
}
