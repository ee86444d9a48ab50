/*
 * Base for build-site previews. On scene setup it puts a gameplay folder object under this
 * transform, lets the subclass attach the InstancedPropArray, and builds the first matrix list.
 * Each scene update then asks the subclass to rebuild the list and pushes it to the array.
 * Subclasses add matrices only through AddTRS, which applies adjScale.
 */
using UnityEngine;
using System.Collections.Generic;
using meldefen.Mapping.PropAreaConstruction;

namespace meldefen.Regiments.GUI.WorldGUI
{
	public abstract class BuildUserActionVisualsBase : SceneBehaviour
	{
		protected InstancedPropArray propArray;

		protected List<Matrix4x4> trses;
		protected Vector3 adjScale;

		protected abstract void SetupVisuals(GameObject folderGO);


		protected override void OnSceneSetUp()
		{
			base.OnSceneSetUp();
			trses = new List<Matrix4x4>();

			var folderGO = LazyInit.FindOrInitObjectInGameplayFolder("BuildSitesVisuals");
			folderGO.transform.SetParent(this.transform);
			folderGO.layer = GLOBALS.LAYER_OBSTACLES_BIT_OFFSET;

			SetupVisuals(folderGO);
			UpdateTRSes();
		}

		protected override void SceneUpdate()
		{
			base.SceneUpdate();
			UpdateTRSes();
			propArray.SetTRSes(trses);
		}

		protected abstract void UpdateTRSes();

		protected void AddTRS(Matrix4x4 trs)
		{
			// Every matrix goes through CopySetS with adjScale before it is stored.
			trs = trs.CopySetS(adjScale);
			trses.Add(trs);
		}

		protected void AddTRSes(List<Matrix4x4> trses)
		{
			// The parameter shadows the field: the lambda walks the argument list while AddTRS
			// appends to the field.
			trses.ForEach(t => AddTRS(t));
		}

		private void OnDrawGizmos()
		{
			if (trses.IsNullOrEmpty()) return;
			var zvis = Visualizer.basics(eVisType.Gizmo);
			zvis.Points(trses, Color.Lerp(Color.blue, Color.white, 0.3f), 10);
		}
	}
}
