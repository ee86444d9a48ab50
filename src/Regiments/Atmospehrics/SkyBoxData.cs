/*
 * Lighting snapshot for one sky: sun rotation, colour and intensity, ambient intensity, shadow
 * strength and skybox material. StaticAtmosphereManager reads it when an atmosphere is applied.
 */
using UnityEngine;


namespace meldefen.Regiments.Atmospehrics {
	[CreateAssetMenu(menuName = "SceneRendering/SkyBoxData")]
	public class SkyBoxData : ScriptableObject {
		public Quaternion sunRot;
		public Color sunColor;
		public float sunIntensity;
		public float ambientIntensity = 1;
		[Range(0f, 1f)]
		public float shadowsStrength = 0.98f;

		public Material skyBoxMat;

		#region Lifecycle
		#endregion

		#region Methods
		public void CopySunRotation() {
		}
		#endregion

		#region Handlers
		#endregion
	}
}
