/*
 * Render-to-texture camera for map views. MakeCamera builds a new GameObject with a disabled
 * Camera, so it draws only when rendered explicitly. It gives the camera a MapRenderCamera with a
 * mip-less colour texture of the requested size and aims it over the bounds, orthographic forward
 * or perspective deferred.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace meldefen.Regiments.Cameras
{
	public class MapRenderCamera : RenderCameraBase
	{
		public static MapRenderCamera MakeCamera(int resX, int resY, LayerMask cullingMask, Bounds bounds, bool isForwardOrto)
		{
			GameObject cameraObject = new GameObject("MAPRENDER_CAMERA");
			Camera camera = cameraObject.AddComponent<Camera>();
			camera.cullingMask = cullingMask;
			camera.enabled = false;
			MapRenderCamera mapRenderCamera = cameraObject.AddComponent<MapRenderCamera>();
			// AddComponent has already run the base OnEnable, so cam is set before the texture is
			// created.
			mapRenderCamera.RecreateRT(resX, resY, false, false, true);
			if (isForwardOrto)
			{
				mapRenderCamera.SetupForwardOrtoCamera(bounds);
			}
			else
			{
				mapRenderCamera.SetupDeferredOrtoCamera(bounds);
			}
			return mapRenderCamera;
		}

		protected virtual void RecreateRT(int width, int height, bool useMips = true, bool renderDepthBuffer = true, bool isColor = false)
		{
			WPUtils.ReportRT(width, height, cam.name + " CamRenderer");
			// Colour output uses sRGB read-write, and other output uses linear; when mips are on
			// they are also generated automatically.
			this.rendTex = new RenderTexture(width, height, 0, RenderTextureFormat.Default, isColor ? RenderTextureReadWrite.sRGB : RenderTextureReadWrite.Linear);
			this.rendTex.useMipMap = useMips;
			this.rendTex.autoGenerateMips = useMips;
			// The depth buffer is either 24 bits or none.
			this.rendTex.depth = (renderDepthBuffer ? 24 : 0);
			this.rendTex.filterMode = FilterMode.Trilinear;
			this.rendTex.Create();
			this.SetupRT();
		}

		protected bool playfieldOnly;
	}
}
