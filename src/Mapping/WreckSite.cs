/*
 * Site that spawns a destroyed-unit wreck from a visual rig's dead template at the site transform.
 * It adds draw and camo components to the wreck and parents it under the dead-units marker object.
 * Gizmos show a red circle, a forward ray and a label.
 */
using UnityEngine;
using meldefen.Math3d;
using Sirenix.OdinInspector;
using meldefen.Regiments;
using meldefen.Regiments.Units;
using meldefen.Regiments.Units.Rigging;

namespace meldefen.Mapping
{
	public class WreckSite : SiteBase
	{
		public UnitVisualRigBase visualRig;
		public CamoParameters camoParams;
		protected override void Generate(Matrix4x4 trs)
		{
			GenerateWreck(visualRig, camoParams, trs);
		}

		void OnDrawGizmos()
		{
			Visualizer.primitives(eVisType.Gizmo).Circle(transform.position, Color.red, 15f);
			Visualizer.primitives(eVisType.Gizmo).Ray(transform.position, transform.forward * 25f, Color.red);
			GizmoText.DrawText("Wreck " + visualRig.name, transform.position, Color.yellow, 9, 9);
		}

		/// <summary>
		/// Splits the matrix into translation and rotation; scale is not used.
		/// </summary>
		static public GameObject GenerateWreck(UnitVisualRigBase visualRig, CamoParameters camoParams, Matrix4x4 trs)
		{
			var pos = trs._T();
			var rot = trs._R();
			return GenerateWreck(visualRig, camoParams, pos, rot);
		}
		/// <summary>
		/// Readiness is upgraded before deadTemplate is read. The instance is activated only at the
		/// end, after its components are added, the camo updater is initialised and it is parented.
		/// </summary>
		static public GameObject GenerateWreck(UnitVisualRigBase visualRig, CamoParameters camoParams, Vector3 pos, Quaternion rot)
		{
			visualRig.UpgradeReadiness(true);
			var go = WPUtils.Instantiate(visualRig.deadTemplate, pos, rot, null);
			go.AddComponent<DeadUnitDrawController>();
			var mpiUpdater = go.AddComponent<DeadUnitMPIUpdater>();
			mpiUpdater.Init(camoParams);
			go.transform.parent = StructMarkerManager.GetGO(eStructureMarkers.DeadUnits).transform;
			go.SetActive(true);
			return go;
		}	
	}
}
