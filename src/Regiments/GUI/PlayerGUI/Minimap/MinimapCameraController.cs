/*
 * Sets up the minimap camera. It sizes the orthographic view to cover the larger play dimension
 * and renders into its own 1024 by 1024 texture with a 24-bit depth buffer. The texture is
 * released when the object is destroyed.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Minimap
{
	public class MinimapCameraController : MonoBehaviour
	{
	    private const int resolution = 1024;

		private void Awake()
		{
			minimapCamera = GetComponent<Camera>();
		}

		private void Start()
		{
			// orthographicSize is half the view height, so half of the larger dimension fits the
			// whole play area; for example, a width of 800 and a length of 600 give 400.
			minimapCamera.orthographicSize = Mathf.Max(MapInfo.playWidth, MapInfo.playLength) / 2;
		    WPUtils.ReportRT(resolution, resolution, name);
			minimapCamera.targetTexture = new RenderTexture(resolution, resolution, 24);
			minimapCamera.targetTexture.anisoLevel = 0;
		}

		private void OnDestroy()
		{
			minimapCamera.targetTexture.Release();
		}

		public Camera minimapCamera { get; protected set; }
	}
}
