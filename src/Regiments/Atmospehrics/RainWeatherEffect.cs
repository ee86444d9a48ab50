using UnityEngine;

using System.Linq;

namespace meldefen.Regiments.Atmospehrics {
	/// <summary>
	/// Sets a rain particle system's emission rate from blendValue on each scene update, and can
	/// fade the rain out as the main camera rises above the terrain.
	/// </summary>
	public class RainWeatherEffect : SceneBehaviour, IBlendable {
		#region  Properties
		public float blendValue { get; set; }
		#endregion

		#region Data
		public float emissionRate = 6000;
		ParticleSystem psys;
		ParticleSystem.EmissionModule em;
		public bool scaleByHeight;
		#endregion

		protected Transform camTr;

		#region Lifecycle
		protected override void OnSceneSetUp() {
			base.OnSceneSetUp();
			psys = GetComponentInChildren<ParticleSystem>();
			// EmissionModule is a struct view onto the particle system, so writes through em
			// change the system itself.
			em = psys.emission;

			camTr = CameraMarkerManager.GetCamera(eCameraMarkers.Main).transform;
		}

		void OnEnable() {
		}

		void OnDisable() {
		}

		protected override void SceneUpdate() {
			base.SceneUpdate();

			var height = !scaleByHeight ? 0 : Mathf.Max(0, camTr.position.y - MapHeightQueries.GetCoarseHeightAt(camTr.position));
			// Full rate at or below 350 m above coarse ground and zero at 650 m, e.g. 500 m gives
			// 0.5.
			float hmult = scaleByHeight ? Mathf.InverseLerp(650f, 350f, height) : 1;

			em.rateOverTime = new ParticleSystem.MinMaxCurve(this.emissionRate * this.blendValue * hmult);
		}
		#endregion

		#region Methods
		#endregion

		#region Handlers
		#endregion
	}
}
