/*
 * Sets the global shader float _Drape_ExtraZHack to zSeparation just before this camera renders
 * and back to 0 right after, so only this camera's rendering sees the separation.
 */
using UnityEngine;

namespace meldefen.Regiments.Cameras
{
	[RequireComponent(typeof(Camera))]

	public class DrapeZHack : MonoBehaviour
	{
		private void OnPreRender()
		{
			Shader.SetGlobalFloat(this.shaderID, this.zSeparation);
		}

		private void OnPostRender()
		{
			Shader.SetGlobalFloat(this.shaderID, 0f);
		}

		public float zSeparation = 10f;

		public readonly int shaderID = Shader.PropertyToID("_Drape_ExtraZHack");
	}
}
