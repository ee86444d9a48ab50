/*
 * Moves this object along a Cinemachine smooth path once CineLoadingManager reports that a
 * cinematic scene has loaded. The object goes from the path start to almost its end over pathTime
 * seconds, then stops.
 */
using UnityEngine;
using Cinemachine;

namespace meldefen.Regiments.Cameras.Cinematics
{
	public class CineByPathMover : SceneBehaviour
	{
		protected override void OnSceneSetUp()
		{
			base.OnSceneSetUp();
			CineLoadingManager.active.CineSceneLoaded += this.CineSceneLoadedHandler;
		}

		private void CineSceneLoadedHandler()
		{
			CineLoadingManager.active.CineSceneLoaded -= this.CineSceneLoadedHandler;
			this.allowMovement = true;
			this.time = 0f;
		}

		protected override void SceneUpdate()
		{
			base.SceneUpdate();
			if (!this.allowMovement)
			{
				return;
			}
			// Progress is capped at 0.999 of the normalized path rather than 1; with pathTime 10
			// and time 5, progress is 0.4995.
			float progress = Mathf.Lerp(0f, 0.999f, this.time / this.pathTime);
			base.transform.position = this.path.EvaluatePositionAtUnit(progress, CinemachinePathBase.PositionUnits.Normalized);
			// Unscaled time keeps the move at real-time speed whatever Time.timeScale is.
			this.time += (this.unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
			if (this.time > this.pathTime)
			{
				this.allowMovement = false;
			}
		}

		public float pathTime = 10f;

		public bool unscaledTime = true;

		public CinemachineSmoothPath path;

		private bool allowMovement;

		private float time;
	}
}
