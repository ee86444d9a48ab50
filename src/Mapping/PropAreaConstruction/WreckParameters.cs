/*
 * Describes a wrecked unit prop by its visual rig and camouflage; distribution always reserves a
 * fixed (4,4,8) size whatever the rig, and the name comes from objName.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments;
using meldefen.Regiments.Units.Rigging;

namespace meldefen.Mapping.PropAreaConstruction
{
	[CreateAssetMenu(menuName = "Map/Props/Wreck")]
	public class WreckParameters : ScriptableObject, IDistributable 
	{
		public UnitVisualRigBase visualRig;
		public CamoParameters camoParams;

		[SerializeField] protected string objName = "object";
		public string distribName => objName;
		
		public Vector3 distribSize => new Vector3(4, 4, 8);
		
		public float randomScale => 1;
		
		public static List<IDistributable> ToDistributableList(List<WreckParameters> parameters)
		{
			List<IDistributable> distr = new List<IDistributable>();
			
			parameters.ForEach((p) => { distr.Add(p); });
			
			return distr;
		}
	}
}
