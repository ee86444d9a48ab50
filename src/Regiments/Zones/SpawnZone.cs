using meldefen.Regiments.Commanders;
using meldefen.Regiments.Navigation;
using meldefen.Regiments.Platoons;
using UnityEngine;
using System.Collections.Generic;

namespace meldefen.Regiments.Zones
{
	/// <summary>
	/// Spawn positions handler.
	/// </summary>
	public class SpawnZone : GameplayZoneBase
	{
		public eSides exclusiveSide = eSides.White;
		public bool isExclusiveForSide = false;
		public bool ignoreForReachCalc = false;

		private int ptCounter = 0;
		private List<Vector3> localSpawnPoints;

		#region Initialization

		protected override void Start()
		{
			base.Start();
			// Grid points are kept this far inside the zone bounds so spawns do not land on the
			// border.
			float spacing = 80f;

			float xHalf = core.queries.boundsWorld.extents.x - spacing;
			float zHalf = core.queries.boundsWorld.extents.z - spacing;

			// Nine local offsets in a 3x3 grid; GetNextSpawnPosition cycles through them by index
			// modulo 9, so the list must keep exactly nine entries.
			localSpawnPoints = new List<Vector3>()
			{
				new Vector3(-xHalf, 0f, -zHalf), new Vector3(0f, 0f, -zHalf), new Vector3(xHalf, 0f, -zHalf),
				new Vector3(-xHalf, 0f, 0f), new Vector3(0f, 0f, 0f), new Vector3(xHalf, 0f, 0f),
				new Vector3(-xHalf, 0f, zHalf), new Vector3(0f, 0f, zHalf), new Vector3(xHalf, 0f, zHalf)
			};
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			core.ZoneAllegianceChanged += ZoneAllegianceChangedHandler;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			core.ZoneAllegianceChanged -= ZoneAllegianceChangedHandler;
		}

		/// <summary>
		/// Exclusive spawn zones are only listed while held by their exclusive side; non-exclusive
		/// zones ignore allegiance changes. The zone is listed from its enabling on, and may pass
		/// through several other sides in a row, so listing and unlisting are silent when done.
		/// </summary>
		private void ZoneAllegianceChangedHandler(eSides side)
		{
			if (!isExclusiveForSide)
			{
				return;
			}

			if (side != exclusiveSide)
			{
				ZoneManager.active.spawnZones.ExplRemove(this, true);
				return;
			}

			if (side == exclusiveSide)
			{
				ZoneManager.active.spawnZones.ExclAdd(this, true);
			}
		}

		#endregion

		public Vector3 GetNextSpawnPosition()
		{
			// Tries each grid point at most once per call, continuing from where the last call
			// stopped so consecutive spawns spread out.
			for (int n = 0; n < 9; n++)
			{
				var testPosition = localSpawnPoints[ptCounter] + core.position;
				ptCounter = (ptCounter + 1) % 9;

				if (UNavMeshManager.active.TryGetPosition(testPosition, out var result, 100f, eNavQueryType.PreferOpen))
				{
					return result;
				}
			}

			// Thrown when none of the nine points has navmesh within 100 units.
			throw new UnityException("SpawnZone Exception: Couldn't find navigatable spawn position for " +
			                         gameObject.name);
		}

		protected override void RegisterWithManager()
		{
			ZoneManager.active.spawnZones.Add(this);
		}

		protected override void UnregisterWithManager()
		{
			ZoneManager.active.spawnZones.Remove(this);
		}
	}
}
