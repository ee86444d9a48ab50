/*
 * Holds inspector data describing one structure for the Regipedia: its type, localization IDs,
 * icon and shadow sprites, a lookup ID, and a separator colour that defaults to clear.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Regipedia
{
	public class RegipediaStructureMarker : MonoBehaviour
	{
		#region Components / References

		public eStructureType structType;
		public string locID;
		public string extraLocID;
		public Sprite sprite;
		public Sprite shadowSprite;
		public string LookupID;
		public Color separatorColor = Color.clear;

		#endregion //Components / References

	}
}
