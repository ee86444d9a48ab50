/*
 * Owns the render texture that the Regipedia camera draws into, and exposes the component as a
 * singleton through active. Update switches the camera on only while the Regipedia is visible. It
 * rebuilds the texture whenever the screen size differs from the size recorded by the last Init.
 * OnDestroy releases the current texture.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia
{
	public class RegipediaCameraRT : MonoBehaviour
	{
		#region Components / References

		public Camera cam;

		#endregion //Components / References

		#region State

		[HideInInspector]
		public int prevResX;
		[HideInInspector]
		public int prevResY;

		#endregion //State

		#region Extra / Properties

		public static RegipediaCameraRT active { get { return Instance.instance; } }
		private static readonly SingletonAccessor<RegipediaCameraRT> Instance = new SingletonAccessor<RegipediaCameraRT>(false);

		#endregion //Extra / Properties

		private void Start()
		{
			cam.enabled = false;
		}

		private void Update()
		{
			cam.enabled = RegipediaTreeView.active.IsRegipediaVisible;
			
			if(prevResX != Screen.width || prevResY != Screen.height)
			{
				Init();
			}
		}

		public void Init()
		{
			// The previous texture is released before a new one replaces it on each resize.
			if(cam.targetTexture != null)
			{
				cam.targetTexture.Release();
			}

			prevResX = Screen.width;
			prevResY = Screen.height;

			float ratio = 16.0f / 9.0f;

			int resX = Screen.width;
			// The height follows the width at 16:9 and ignores the real screen height. Example: a
			// width of 1920 gives 1080, and a width of 1000 gives floor(562.5)=562.
			int resY = Mathf.FloorToInt(Screen.width / ratio);

			// Init turns the camera on, but the next Update sets it again from the Regipedia's
			// visibility.
			cam.enabled = true;
			cam.forceIntoRenderTexture = true;

			WPUtils.ReportRT(resX, resY, name);

			cam.targetTexture = new RenderTexture(resX, resY, 24, RenderTextureFormat.Default);

			//Render textures made in the camera stack default to anisotropic level 8, which is wasted on a UI capture.
			cam.targetTexture.anisoLevel = 0;
		}

		private void OnDestroy()
		{
			if(cam.targetTexture != null)
			{
				cam.targetTexture.Release();
			}
		}
	}
}
