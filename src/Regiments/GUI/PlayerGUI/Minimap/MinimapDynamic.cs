/*
 * Shows the minimap camera's render texture in this RawImage, finding the camera controller once
 * in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace meldefen.Regiments.GUI.PlayerGUI.Minimap
{
    [RequireComponent(typeof(RawImage))]
	public class MinimapDynamic : MonoBehaviour
	{
		private RawImage image;

		private void Awake()
		{
			image = GetComponent<RawImage>();
		}

		private void Start()
		{
			image.texture = Object.FindObjectOfType<MinimapCameraController>().minimapCamera.targetTexture;
		}
	}
}
