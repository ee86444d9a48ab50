/*
 * Shows the Regipedia showroom camera's target texture on this RawImage, tinted white so the
 * texture is not recoloured. The texture reference is read once, at Start.
 */
using UnityEngine;
using UnityEngine.UI;

using meldefen.Regiments.GUI.PlayerGUI.Regipedia;

namespace meldefen.Regiments.GUI.PlayerGUI.Minimap
{
	[RequireComponent(typeof(RawImage))]
	public class RegipediaShowroomRT : MonoBehaviour
	{
		#region Components / References

		public RawImage image;

		#endregion //Components / References

		#region State

		#endregion //State

		private void Start()
		{
			Init();
		}

		private void Init()
		{
			image.texture = RegipediaCameraRT.active.cam.targetTexture;
			image.color = Color.white;
		}
	}
}
