/*
 * Base for cameras that render into a RenderTexture from straight above. OnEnable caches the
 * Camera and the shader property ID. SetRT and SetupRT bind rendTex as the camera target and
 * optionally as a global shader texture. The Setup*OrtoCamera methods aim the camera down and size
 * it to cover a square extent. Render draws once, optionally with a replacement shader, and
 * disabling the component releases the texture.
 */
using UnityEngine;

namespace meldefen.Regiments.Cameras
{
	[RequireComponent(typeof(Camera))]
	public abstract class RenderCameraBase : SceneBehaviour
	{
		protected virtual void OnEnable()
		{
			this.cam = base.GetComponent<Camera>();
			// texNameInShader is read only here, so a later change takes effect only after the
			// component is re-enabled.
			this.texNameID = Shader.PropertyToID(this.texNameInShader);
		}

		protected virtual void OnDisable()
		{
			this.Release();
		}

		public virtual void Render()
		{
			// SetupRT runs before every render so the target and global texture point at the
			// current rendTex.
			this.SetupRT();
			if (this.replacementShader != null)
			{
				this.cam.RenderWithShader(this.replacementShader, this.replacementTag);
				return;
			}
			this.cam.Render();
		}

		public virtual void Release()
		{
			if (this.rendTex != null)
			{
				this.rendTex.Release();
			}
		}

		public void SetRT(RenderTexture rendTex)
		{
			this.rendTex = rendTex;
			this.SetupRT();
		}

		protected virtual void SetupRT()
		{
			if (this.sendRTToShaders)
			{
				Shader.SetGlobalTexture(this.texNameID, this.rendTex);
			}
			this.cam.forceIntoRenderTexture = true;
			this.cam.targetTexture = this.rendTex;
		}

		protected virtual void SetupCamera(float maxExtent)
		{
			// Pitch 90 looks straight down; clearing to transparent black leaves zero alpha
			// wherever nothing is drawn.
			this.cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			this.cam.clearFlags = CameraClearFlags.SolidColor;
			this.cam.backgroundColor = Color.clear;
			this.cam.allowMSAA = false;
			this.cam.useOcclusionCulling = false;
			this.cam.allowHDR = true;
		}

		public virtual void SetupDeferredOrtoCamera(Bounds bounds)
		{
			// Only the x and z extents count; the height of the bounds is ignored.
			float maxExtent = Mathf.Max(bounds.extents.x, bounds.extents.z);
			this.SetupDeferredOrtoCamera(maxExtent);
		}

		public virtual void SetupDeferredOrtoCamera(float maxExtent)
		{
			this.SetupCamera(maxExtent);
			this.cam.fieldOfView = 60f;
			// Perspective, not orthographic: the height is maxExtent times tan 60°, so with a 60°
			// vertical field of view the half view at y 0 is height times tan 30°, which equals
			// maxExtent. For maxExtent 100, the camera sits about 173 units up with the far plane
			// near 190.
			float height = maxExtent * Mathf.Tan(Mathf.Deg2Rad * this.cam.fieldOfView);
			this.cam.orthographic = false;
			this.cam.transform.position = Vector3Extensions.CopySetY(this.cam.transform.position, height);
			this.cam.nearClipPlane = 0.3f;
			this.cam.farClipPlane = height * 1.1f;
			this.cam.allowHDR = true;
			this.cam.renderingPath = RenderingPath.DeferredShading;
		}

		public virtual void SetupForwardOrtoCamera(Bounds bounds)
		{
			float maxExtent = Mathf.Max(bounds.extents.x, bounds.extents.z);
			this.SetupForwardOrtoCamera(maxExtent, 1f);
		}

		public virtual void SetupForwardOrtoCamera(float maxExtent, float aspect = 1f)
		{
			this.SetupCamera(maxExtent);
			this.cam.aspect = aspect;
			this.cam.orthographic = true;
			// Orthographic size equals maxExtent, so with aspect 1 the view spans 2·maxExtent
			// square. The camera sits at height maxExtent, and the far plane reaches 10% of
			// maxExtent below y 0.
			this.cam.farClipPlane = maxExtent * 1.1f;
			this.cam.orthographicSize = maxExtent;
			this.cam.transform.position = Vector3Extensions.CopySetY(this.cam.transform.position, maxExtent);
		}

		protected virtual void OnGUI()
		{
			// Draws rendTex 512 pixels square in the screen center when debugDraw is on.
			if (!this.debugDraw || this.rendTex == null)
			{
				return;
			}
			int centerX = Screen.width / 2;
			int centerY = Screen.height / 2;
			int size = 512;
			UnityEngine.GUI.DrawTexture(new Rect(centerX - size / 2, centerY - size / 2, size, size), this.rendTex, ScaleMode.StretchToFill, true);
		}

		public Camera cam;

		public RenderTexture rendTex;

		public string texNameInShader = "_SOME_TEXTURE";

		[Space(5f)]
		public bool debugDraw;

		public bool sendRTToShaders;

		protected int texNameID;

		[Space(5f)]
		public Shader replacementShader;

		public string replacementTag = "RenderType";
	}
}
