/*
 * Serializable weapon settings edited in the inspector: text IDs, flags, the projectile prefab, an
 * optional model and two model-part queries. GetModelAttachQuery returns the separate model query
 * only when useSeparateAttachQuery is set, and otherwise returns the shared attachQuery.
 */
using UnityEngine;

using meldefen.Regiments.Units.Rigging;

namespace meldefen.Regiments {
	[System.Serializable]
	public class WeaponData {

		[Header("------- Projectile")]

		public string locID;
		
		public string secondarylocID;

		public bool isKeyWeapon;

		public bool useSeparateAttachQuery;

		[Header("--- Spawner")]
		public GameObject projectilePrefab;

		[Header("--- Model")]
		public GameObject weaponModel;

		private bool showModelMPQ {
			get {
				return weaponModel != null && useSeparateAttachQuery;
			}
		}

		public bool isActive=true;

		/// <summary>
		/// The default query targets the gun_end part, and the model query defaults to the right
		/// pylon at index 0.
		/// </summary>
		public ModelPartQuery attachQuery=new ModelPartQuery(ModelPart.eModelPart.gun_end);

		public ModelPartQuery modelAttachQuery=new ModelPartQuery(ModelPart.eModelPart.pylon, ModelPart.eModelPartSide.right, 0);

		public ModelPartQuery GetModelAttachQuery() {
			if(useSeparateAttachQuery) {
				return modelAttachQuery;
			} else {
				return attachQuery;
			}
		}
		
		public WeaponData() {
			this.isActive=true;
		}
	}
}
