/*
 * Wraps a pathfinder component added at spawn and plans paths from the platoon's ground position;
 * OnCustomSpawnInit must run before IsReachable or TryGetPathTo, since both use the pathfinder and
 * modifier it creates.
 */
using System.Collections.Generic;
using meldefen.Regiments.Navigation;
using UnityEngine;

namespace meldefen.Regiments.Platoons
{
	/// <summary>
	/// Управляет построением пути для платунов.
	/// </summary>
	public class PlatoonPathController : PlatoonBaseClass
	{
		public ePathfindingMode lastPFMode { get; protected set; }

		protected UNavPathfinder pathfinder;
		protected UNavRaycastModifier pathMod;

		public void OnCustomSpawnInit()
		{
			pathfinder = gameObject.AddComponent<UNavPathfinder>();

			pathMod = new UNavRaycastModifier(parameters.navType);
			pathfinder.SetNavType(parameters.navType);

			lastPFMode = ePathfindingMode.Direct;
		}

		public bool IsReachable(Vector3 targetPosition)
		{
			return pathfinder.TryGetPath(positionXZ, targetPosition, out _, ePathfindingMode.Direct);
		}

		public bool TryGetPathTo(Vector3 targetPosition, out List<Vector3> path, ePathfindingMode pfMode = ePathfindingMode.Direct)
		{
			if (!pathfinder.TryGetPath(positionXZ, targetPosition, out path, pfMode)) { return false;}
			
			if (pfMode == ePathfindingMode.Direct)
			{
				// Only Direct paths pass through the raycast modifier; other modes keep the
				// pathfinder's output.
				path = pathMod.ProcessPath(path);
				
			}

			// Set only on success, so a failed request keeps the previous mode.
			lastPFMode = pfMode;
			return true;
		}
	}
}
