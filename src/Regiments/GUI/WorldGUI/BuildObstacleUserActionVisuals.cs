/*
 * Feeds the base class's instanced footprint renderer with obstacle site matrices, and only during
 * deployment. The list holds the already placed sites plus either the cursor position while
 * placing, if a site can go there, or the draw positions while refining. OnSceneSetUp stores the
 * action and parameters before calling base, because the base setup calls SetupVisuals and
 * UpdateTRSes, which read them.
 */
using UnityEngine;
using meldefen.Mapping.PropAreaConstruction;
using meldefen.Regiments.UserActions;

namespace meldefen.Regiments.GUI.WorldGUI
{
	public class BuildObstacleUserActionVisuals : BuildUserActionVisualsBase
	{
		ObstacleParameters parameters;

		const float radiusAdjutCoeff = 1.5f;

		BuildObstacleUserAction userAction;

		protected override void OnSceneSetUp()
		{
			userAction = BuildObstacleUserAction.active;
			parameters = GameController.active.gmParams.obstacleParams;
			base.OnSceneSetUp();
		}

		protected override void UpdateTRSes()
		{
			// Outside deployment the list stays empty, so no footprints are rendered.
			trses.Clear();

			if (!InputStateController.active.isInDeployment)
			{
				return;
			}

			// Add existing
			AddTRSes(userAction.placeSites);

			if (userAction.state == BuildUserActionBase.ePlaceState.Placing && userAction.CanPlaceSite())
			{
				AddTRS(Matrix4x4.TRS(CursorData.active.terrainPosition, Quaternion.identity, adjScale));
			}
			else if (userAction.state == BuildUserActionBase.ePlaceState.Refining && userAction.drawPositions.Count > 0)
			{
				AddTRSes(userAction.drawPositions);
			}
		}

		protected override void SetupVisuals(GameObject folderGO)
		{
			// Footprints are 1.5 times the obstacle radius in X and Z; e.g. radius 10 gives scale
			// (15, 1, 15).
			adjScale = new Vector3(parameters.radius * radiusAdjutCoeff, 1, parameters.radius * radiusAdjutCoeff);

			var eParams = parameters.blueFootprint;

			propArray = folderGO.AddComponent<InstancedPropArray>();
			propArray.SetAssets(eParams.renderDatas, false, eParams.layer, trses, eParams.maxRenderDist, parameters.prop.doFrustrumCulling, eParams.camMarker);
		}
	}
}
