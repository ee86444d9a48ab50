/*
 * Builds and toggles a ground mesh showing where the active player may deploy. UpdateValidAreaMesh
 * takes every deployment zone valid for the player's side and turns each into a circle. It merges
 * the circles, clips them to the play bounds and turns the result into child mesh objects. Those
 * objects are then shown only while the input state is Deployment, driven by the
 * InputStateController's StateChanged event.
 */
using meldefen.Mapping;
using meldefen.Math3d;
using meldefen.Regiments.UserActions;
using meldefen.Regiments.Zones;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class DeploymentAreaVisualizer : SceneBehaviour
    {
        public Material blueAreaMat;
        public Material redAreaMat;

        /// <summary>
        /// Generated mesh objects, parented to this transform. It stays null until a mesh is first
        /// generated.
        /// </summary>
        List<GameObject> results;

        protected override void OnScenePostSetUp()
        {
            // The mesh is built before the subscription, so the first state change can already
            // toggle it.
            UpdateValidAreaMesh();
         
            InputStateController.active.StateChanged += InputStateChangedHandler;
            
            // Applies the current input state once, because StateChanged only reports later
            // changes.
            if(InputStateController.active.isInDeployment)
            {
                InputStateChangedHandler(InputStateController.eInputState.Deployment);
            }
            else
            {
                InputStateChangedHandler(InputStateController.eInputState.Normal);
            }
        }

        void OnDisable()
        {
            // Detaches from the controller's event so it does not keep calling into a disabled
            // visualizer.
            InputStateController.active.StateChanged -= InputStateChangedHandler;
        }

        private void InputStateChangedHandler(InputStateController.eInputState state)
        {
            switch (state)
            {
                case InputStateController.eInputState.Deployment:
                    {
                        Show();
                    }
                    break;

                // Every state other than Deployment hides the area.
                default:
                    Hide();
                    break;
            }
            
        }
        
         
        public void Show()
        {
            // Guards the case where no mesh has been generated yet, because no valid zone existed.
            if (results.IsNullOrEmpty())
                return;

            results.ForEach(r => r.SetActive(true));
        }

        public void Hide()
        {
            if (results.IsNullOrEmpty())
                return;

            results.ForEach(r => r.SetActive(false));
        }

        public void UpdateValidAreaMesh()
        {
            // Existing children are cleared first, so repeated calls replace the area instead of
            // stacking meshes.
            TransformExtensions.ClearChildren(transform);

            List<DeploymentZone> validDeploymentZones = ZoneManager.active.deploymentZones.Where(z => DeployUtils.IsValidDeploymentZone(z, GameQueries.activePlayer.side)).ToList();

            if (validDeploymentZones.Count == 0)
                return;

            // Each zone becomes a 120-point circle on the XZ plane around its position, with its
            // deployment radius.
            List<MShape> allDeploymentZoneShapes = validDeploymentZones.Select(z => new MShape(Construct.MakeCircleXZ(z.core.position, z.deploymentRadius, 120))).ToList();

            // Overlapping circles are merged into outline shapes, so overlaps do not draw twice.
            List<MShape> unionShapes = ClipperLibHelpers.UnifyShapes(allDeploymentZoneShapes);

            unionShapes = MapInfo.ClipShapeByPlayBounds(unionShapes);


            MeshAreaConstructor maConstructor = new MeshAreaConstructor();

            maConstructor.SetBlendIterations(2f, 1);
            maConstructor.alignVerticesToHeightmap = eAlignMode.None;
            maConstructor.AddShapes(unionShapes);

            List<Mesh> result = maConstructor.Generate();

            // Blue is used when the player is NATO or when coalition colors are turned off. Red is
            // used only for a non-NATO player with coalition colors turned on.
            Material useMat = GameQueries.activePlayer.coalition == eCoalitions.NATO || !SettingsManager.active.gameSettings.UseCoalitionColors ? blueAreaMat : redAreaMat;

            // The meshes go on the world-space GUI layer.
            MeshObjectGenerator mog = new MeshObjectGenerator("DeploymentAreaMesh", GLOBALS.LAYER_WORLDSPACE_GUI_BIT_OFFSET, result, useMat);

            results = mog.Generate();

            results.ForEach(r=>r.transform.SetParent(transform));
        }
    }
}
