/*
 * Draws the zone in the editor once a world path exists: the path in magenta, an icon named after
 * the enum value plus ".png", and the message in the owner's colour.
 */
using UnityEngine;

namespace meldefen.Regiments.Zones
{
	public class ZoneGizmos : ZoneInfrastructureBase
	{
		public enum ZoneGizmoIcons
		{
			Zones_RefitZone,
			Zones_ObjectiveZone
		}

		public ZoneGizmoIcons icon;
		public string message;

		#region Gizmos

		private void OnDrawGizmos()
		{
			if (queries.pathWorld == null)
			{
				return;
			}

			Gizmos.color = allegiance.allegianceColor;
			Visualizer.basics().Path(queries.pathWorld, Color.magenta);

			Vector3 position = queries.centerWorld;

			Gizmos.DrawIcon(position, icon + ".png", false);
			GizmoText.DrawText(message, position, Gizmos.color);

			Gizmos.color = Color.white;
		}

		#endregion
	}
}
