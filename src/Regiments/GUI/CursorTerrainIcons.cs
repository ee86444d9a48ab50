/*
 * Each frame, shows cover and terrain icons beside the cursor based on CursorData. Both icons are
 * disabled first, so they stay hidden over UI, while the cursor is hidden, or outside a scene.
 * Over special terrain, forest or urban cover shows the positive icon, negative cover shows the
 * negative one, and difficult mobility shows the terrain icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI {
	public class CursorTerrainIcons : GlobalBehaviour {
		public GameObject coverGO;

		public Image coverIcon;

		public Image terrainIcon;

		public Sprite posCoverSprite;

		public Sprite negCoverSprite;

		public Sprite diffTerrainSprite;

		public Sprite impassTerrainSprite;

		public Color posCoverColor;

		public Color negCoverColor;

		public Color diffTerrainColor;

		private bool isInScene => GameQueries.isInScene;

		void Update() {
			coverIcon.enabled = false;
			terrainIcon.enabled = false;

			var d = CursorData.active;

			if(d.isOverUI) {
				return;
			}

			if(!CursorController.active.isVisible) {
				return;
			}

			if(!isInScene) {
				return;
			}

			if(d.isOverSpecialTerrain) {
				var cover = d.cover;
				var mobility = d.mobility;

				switch(cover) {
					case eCover.Negative:
						coverIcon.enabled = true;
						coverIcon.sprite = negCoverSprite;
						coverIcon.color = negCoverColor;
						break;

					case eCover.None:
						// Don't draw anything
						break;

					case eCover.Forest:
					case eCover.Urban:
						coverIcon.enabled = true;
						coverIcon.sprite = posCoverSprite;
						coverIcon.color = posCoverColor;
						break;
				}

				switch(mobility) {
					case eMobility.Difficult:
						terrainIcon.enabled = true;
						terrainIcon.sprite = diffTerrainSprite;
						terrainIcon.color = diffTerrainColor;
						break;

					case eMobility.Normal:
					case eMobility.RoadOverride:
					default:
						// Don't draw anything
						break;
				}
			}

			// This is checked after the special terrain case, so the impassable icon replaces any
			// difficult terrain icon; it reuses the difficult terrain colour.
			if(d.isOverImpassableTerrain) {
				terrainIcon.enabled = true;
				terrainIcon.sprite = impassTerrainSprite;
				terrainIcon.color = diffTerrainColor;
			}
		}
	}
}
