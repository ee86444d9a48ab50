/*
 * Scales a platoon label each frame from its distance to the camera plane. The result is
 * multiplied by the user's icon size, then by a side factor for platoons the player does not own,
 * then by 1.05 for companies. Example: a distance-based 1.5 at icon size 1 for an allied company
 * gives 1.5 × 0.72 × 1.05 ≈ 1.13.
 */
#region Using Directives
using UnityEngine;

using meldefen.Regiments.Cameras;
#endregion

namespace meldefen.Regiments.GUI.WorldGUI
{
	public class PltLabelScaleToCameraPlane : WorldUIModulePlatoonLinked {
		public FloatRange scaleRange 	= new FloatRange(1, 2);
		public FloatRange distRange 	= new FloatRange(100, 500);
		
        public const float allyScale    = 0.72f;
		public const float enemyScale   = 0.87f;

        protected override void Start() {
			base.Start();
			// Runs Update once in Start, so the label has its scale before the first frame.
			Update();
		}
		
        protected virtual void Update() {
			var distToCamPlane 	= CameraControlManager.cameraPlane.GetDistanceToPoint(this.transform.position);
			var lerpProgress 	= distRange.InverseLerp(distToCamPlane); 
			var scale 			= scaleRange.Lerp(lerpProgress);
            scale *= SettingsManager.active.gameSettings.IconsSize;

            if (!platoon.isPlayerPlatoon) {
               scale *= (platoon.side == eSides.Blue) ? allyScale : enemyScale;
            }

            if (platoon.isCompany) {
                scale *= 1.05f;
            }

			this.transform.localScale = new Vector3(scale, scale, scale);
		}
	}
}
