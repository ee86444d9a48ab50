/*
 * Scene singleton that renders the area around the main camera from above into drape textures,
 * which shaders read as _DrapeColors and _DrapeNormals. Init first releases earlier resources,
 * then creates the render textures, sets up the two MapRenderCameras and hooks the camera
 * post-render and frame-movement events. After the buffers-copy camera renders, its output is
 * blitted through two materials into the albedo and normals textures. After each camera-movement
 * frame, the drape follows the main camera in whole-unit x and z steps and publishes its position.
 * Release undoes the hooks and frees the textures, and it also runs on scene unload.
 */
using System;
using UnityEngine;

namespace meldefen.Regiments.Cameras
{
	public class DrapeController : SceneBehaviour
	{
		public static DrapeController active
		{
			get
			{
				return ia.instance;
			}
		}

		public void Init(int maxSize)
		{
			this.Release();
			this.mainCam = CameraMarkerManager.GetCamera(eCameraMarkers.Main, false);
			// Texture side is maxSize times RTUpscale times 2; with maxSize 256 and RTUpscale 2
			// each texture is 1024 by 1024.
			this.RecreateRT(maxSize * this.RTUpscale * 2);
			this.servCam.SetupForwardOrtoCamera(maxSize, 1f);
			this.buffersCopyCam.SetupDeferredOrtoCamera(maxSize);
			Camera.onPostRender += this.PostRenderHandler;
			CameraControlManager.FrameMovementDone += this.FrameMovementDoneHandler;
		}

		private void PostRenderHandler(Camera cam)
		{
			// Reacts only to the buffers-copy camera, and only once _isSetUpDone is true.
			if (cam != this.buffersCopyCam.cam)
			{
				return;
			}
			if (!this._isSetUpDone)
			{
				return;
			}
			// Both copies read cam.activeTexture, the target just rendered, through different
			// materials.
			Graphics.Blit(cam.activeTexture, this.albedoRT, this.albedoCopyMat);
			Graphics.Blit(cam.activeTexture, this.normalsRT, this.normalCopyMat);
		}

		private void FrameMovementDoneHandler()
		{
			if (!this._isSetUpDone)
			{
				return;
			}
			Vector3 position = this.mainCam.transform.position;
			// x and z are floored to whole units while y is kept; a camera at (12.7, 40, -3.2)
			// puts the drape at (12, y, -4).
			base.transform.position = new Vector3(Mathf.Floor(position.x), base.transform.position.y, Mathf.Floor(position.z));
			// The already floored position is snapped with rounding, and that value goes to
			// _DrapeCamPos.
			Vector3 v = base.transform.position.SnapTo(1, FloatExtensions.eSnapType.Round);
			Shader.SetGlobalVector(this.drapeCamPosID, v);
			// PositionUpdated is a public delegate field, raised only after the shader position is
			// set.
			Action positionUpdated = this.PositionUpdated;
			if (positionUpdated == null)
			{
				return;
			}
			positionUpdated();
		}

		protected override void OnSceneUnloading()
		{
			base.OnSceneUnloading();
			this.Release();
		}

		private void Release()
		{
			// Each resource is null-checked so Release can run before Init has created anything;
			// removing handlers that were never added has no effect.
			if (this.servCam != null)
			{
				this.servCam.Release();
			}
			if (this.buffersCopyCam != null)
			{
				this.buffersCopyCam.Release();
			}
			if (this.albedoRT != null)
			{
				this.albedoRT.Release();
			}
			if (this.normalsRT != null)
			{
				this.normalsRT.Release();
			}
			CameraControlManager.FrameMovementDone -= this.FrameMovementDoneHandler;
			Camera.onPostRender -= this.PostRenderHandler;
		}

		protected void RecreateRT(int maxSize)
		{
			WPUtils.ReportRT(maxSize, maxSize, base.name + " Serv");
			// The serv texture has a 24-bit depth buffer and point filtering, while the colour
			// texture for the buffers-copy camera has no depth.
			RenderTexture rendTex = new RenderTexture(maxSize, maxSize, 24, RenderTextureFormat.ARGB32, 0)
			{
				filterMode = FilterMode.Point
			};
			rendTex.Create();
			this.servCam.SetRT(rendTex);
			WPUtils.ReportRT(maxSize, maxSize, base.name + " Color");
			rendTex = new RenderTexture(maxSize, maxSize, 0, RenderTextureFormat.Default, 0)
			{
				filterMode = FilterMode.Point
			};
			rendTex.Create();
			this.buffersCopyCam.SetRT(rendTex);
			this.albedoRT = new RenderTexture(maxSize, maxSize, 0, RenderTextureFormat.Default, 0);
			// Albedo is sampled bilinearly while normals stay point-filtered.
			this.albedoRT.filterMode = FilterMode.Bilinear;
			this.albedoRT.Create();
			this.normalsRT = new RenderTexture(maxSize, maxSize, 0, RenderTextureFormat.Default, 0);
			this.normalsRT.filterMode = FilterMode.Point;
			this.normalsRT.Create();
			Shader.SetGlobalTexture("_DrapeColors", this.albedoRT);
			Shader.SetGlobalTexture("_DrapeNormals", this.normalsRT);
		}

		protected virtual void OnGUI()
		{
			// Draws one texture, chosen by debugMode, 512 pixels square in the screen center.
			if (this.debugMode == DrapeController.eDebugMode.None || this.albedoRT == null)
			{
				return;
			}
			int centerX = Screen.width / 2;
			int centerY = Screen.height / 2;
			int size = 512;
			Rect screenRect = new Rect(centerX - size / 2, centerY - size / 2, size, size);
			switch (this.debugMode)
			{
			case DrapeController.eDebugMode.DrapeServ:
				UnityEngine.GUI.DrawTexture(screenRect, this.servCam.rendTex, ScaleMode.StretchToFill, true);
				return;
			case DrapeController.eDebugMode.DrapeColors:
				UnityEngine.GUI.DrawTexture(screenRect, this.albedoRT, ScaleMode.StretchToFill, true);
				return;
			case DrapeController.eDebugMode.DrapeNormals:
				UnityEngine.GUI.DrawTexture(screenRect, this.normalsRT, ScaleMode.StretchToFill, true);
				return;
			default:
				return;
			}
		}

		public MapRenderCamera servCam;

		public MapRenderCamera buffersCopyCam;

		public Material albedoCopyMat;

		public Material normalCopyMat;

		protected readonly int drapeCamPosID = Shader.PropertyToID("_DrapeCamPos");

		public Action PositionUpdated;

		public int RTUpscale = 2;

		protected Camera mainCam;

		protected RenderTexture albedoRT;

		protected RenderTexture normalsRT;

		private static SceneSingletonAccessor<DrapeController> ia = new SceneSingletonAccessor<DrapeController>(false);

		public DrapeController.eDebugMode debugMode;

		public enum eDebugMode
		{
			None,
			DrapeServ,
			DrapeColors,
			DrapeNormals
		}
	}
}
