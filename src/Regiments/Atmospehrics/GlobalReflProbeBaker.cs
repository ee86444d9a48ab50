using UnityEngine;


namespace meldefen.Regiments.Atmospehrics {
	/// <summary>
	/// Scene singleton that resizes a reflection probe to cover the whole map plus extra height and
	/// renders it once on demand; StaticAtmosphereManager calls RebakeProbe after each atmosphere
	/// change.
	/// </summary>
	public class GlobalReflProbeBaker : MonoBehaviour {
		#region Properties
		public static GlobalReflProbeBaker active => ia.instance;
		#endregion

		#region Data
		[SerializeField] ReflectionProbe probe;
		#endregion


		#region Lifecycle
		#endregion

		#region Methods
		public void RebakeProbe() {
			transform.position = Vector3.up * 5;
			probe.mode = UnityEngine.Rendering.ReflectionProbeMode.Realtime;
			var bounds = MapInfo.GetBounds();
			probe.size = bounds.size + Vector3.up * 1000; //Make sure it's not casting light into itself

			probe.hdr = true;
			probe.resolution = 512;
			probe.intensity = 1.05f;

			// With script-driven refresh and no time slicing, RenderProbe renders all faces in a
			// single frame rather than spreading them over several.
			probe.refreshMode = UnityEngine.Rendering.ReflectionProbeRefreshMode.ViaScripting;
			probe.timeSlicingMode = UnityEngine.Rendering.ReflectionProbeTimeSlicingMode.NoTimeSlicing;


			probe.RenderProbe();
		}
		#endregion

		#region Handlers
		#endregion

		#region Singleton
		static SceneSingletonAccessor<GlobalReflProbeBaker> ia =
			new SceneSingletonAccessor<GlobalReflProbeBaker>(false);
		#endregion
	}
}
