/*
 * Bakes the minimap background once at Start. It renders the play area twice from a temporary map
 * camera, once with each culling mask, and combines the two renders through blitMat, with the
 * second pass bound as "_AddTex". The combined texture is shown on the RawImage and kept, while
 * the two intermediate renders are released.
 */
using meldefen.Regiments.Cameras;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Minimap
{
	[RequireComponent(typeof(RawImage))]
	public class MinimapScreenshot : MonoBehaviour
	{
		#region Components / References

		#endregion //Components / References

		#region State
		
		private RawImage image;

		/// <summary>
		/// Used as both width and height of each snapshot, so the baked texture is square.
		/// </summary>
		public int resolution = 512;
		public LayerMask cullingMask_1stPass;
		public LayerMask cullingMask_2ndPass;
		public Material blitMat;

		#endregion //State

		private void Awake()
		{
			image = GetComponent<RawImage>();
		}

		private void Start()
		{
			Rebake();
		}

		private void Rebake()
		{
			RenderTexture tex1 = MakeSnapShot(cullingMask_1stPass);
			RenderTexture tex2 = MakeSnapShot(cullingMask_2ndPass);

			WPUtils.ReportRT(tex1.width, tex1.height, name + "Sum");

			// Built from tex1's descriptor so the sum has the same size and format as the first
			// pass.
			RenderTexture sum = new RenderTexture(tex1);
			sum.Create();

			blitMat.SetTexture("_AddTex", tex2);
			Graphics.Blit(tex1, sum, blitMat);

			image.texture = sum;

			// Both passes are released only after the blit has written the combined result into
			// sum.
			tex1.Release();
			tex2.Release();
		}

		private RenderTexture MakeSnapShot(LayerMask cullingMask)
		{
			var cam = MapRenderCamera.MakeCamera(resolution, resolution, cullingMask, MapInfo.GetPlayBounds(), false);

			cam.Render();

			// The render is copied into a texture owned here before the temporary camera is
			// released and destroyed below.
			RenderTexture copy = new RenderTexture(cam.rendTex);
			copy.Create();
			Graphics.CopyTexture(cam.rendTex, copy);

			cam.Release();
			Object.Destroy(cam.gameObject);

			return copy;
		}
	}
}
