/*
 * While the buy action has context and the cursor is not over UI, it draws an arrow from the
 * active player's closest spawn zone to the cursor. The arrow is tinted valid or invalid by the
 * action's position check; otherwise it is disabled.
 */
using UnityEngine;
using meldefen.Regiments.Zones;
using meldefen.Regiments.UserActions;

namespace meldefen.Regiments.GUI.WorldGUI
{
	public class BuyPlatoonUserActionVisuals : MonoBehaviour
	{
		public ArrowRenderer line;
		public Color validcolor;
		public Color invalidColor;

		protected void Update()
		{
			if (!BuyPlatoonUserAction.instance.hasContext || CursorData.active.isOverUI)
			{
				line.enabled = false;
				return;
			}

			var zone = ZoneManager.active.spawnZones.FindClosestZoneForCommander(GameQueries.activePlayer, CursorData.active.terrainPosition, false);

			if (zone == null)
			{
				// With no zone found, the line keeps its enabled state and last drawn position.
				return;
			}

			var start = zone.core.queries.position;
			
			line.Draw(start, CursorData.active.terrainPosition);
			line.enabled = true;

			line.colorMult = BuyPlatoonUserAction.instance.IsValidPositon() ? validcolor : invalidColor;
		}
	}
}
