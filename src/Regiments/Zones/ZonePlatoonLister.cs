/*
 * Keeps the set of platoons near the zone current and announces arrivals and departures. A
 * coroutine refreshes the set on one frame in six, with zones spread across those frames.
 * Disabling, moving or destroying the core empties the set.
 */
using meldefen.Regiments.Platoons;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.Zones
{
	public class ZonePlatoonLister : ZoneInfrastructureBase
	{
		public List<PlatoonCore> platoons { get; protected set; }

		private static int scheduleCounter = 0;
		private int scheduleId;
		private const int scheduleMax = 6;

		private List<PlatoonCore> pltsToRemove;

		#region Events

		public event System.Action<PlatoonCore> PlatoonAdded;
		public event System.Action<PlatoonCore> PlatoonRemoved;

		#endregion

		#region Init controllers

		private void Awake()
		{
			// Zones get ids 0 to 5 in creation order, and the seventh wraps back to 0, which
			// spreads refreshes across frames.
			scheduleId = scheduleCounter++ % scheduleMax;
			platoons = new List<PlatoonCore>();
			pltsToRemove = new List<PlatoonCore>();
		}

		#endregion

		private void OnEnable()
		{
			core.ZoneDisabled += ZoneStateChangedHandler;
			core.ZoneMoved += ZoneStateChangedHandler;
			PlatoonEvents.PlatoonRemoved += PlatoonRemovedHandler;

			StartCoroutine(UpdatePlatoonState());
		}

		private void OnDisable()
		{
			ZoneStateChangedHandler();
			StopAllCoroutines();

			core.ZoneDisabled -= ZoneStateChangedHandler;
			core.ZoneMoved -= ZoneStateChangedHandler;
			PlatoonEvents.PlatoonRemoved -= PlatoonRemovedHandler;
		}

		protected virtual void PlatoonRemovedHandler(PlatoonCore platoon, PlatoonDeathEventData pded)
		{
			// Removed platoons are dropped here without raising this class's PlatoonRemoved event.
			platoons.RemoveAll(p => p == platoon);
		}

		/// <summary>
		/// Handles platoon presence state in the zone.
		/// </summary>
		private IEnumerator UpdatePlatoonState()
		{
			// wait for initialization of other controllers/scripts
			yield return new WaitForEndOfFrame();

			// One full refresh runs right away, whatever this zone's slot is.
			RemoveOutsidePlatoons();
			AddInsidePlatoons();

			var curId = 0;
			while (true)
			{
				// curId counts loop passes modulo six. With scheduleId 2, refreshes happen on the
				// third, ninth and fifteenth passes.
				if (curId == scheduleId)
				{
					RemoveOutsidePlatoons();
					AddInsidePlatoons();
				}

				curId = (curId + 1) % scheduleMax;
				yield return null;
			}
		}

		private void RemoveOutsidePlatoons()
		{
			pltsToRemove.Clear();
			for (var j = 0; j < platoons.Count; j++)
			{
				var plt = platoons[j];
				if (IsInside(plt))
				{
					continue;
				}

				pltsToRemove.Add(plt);
			}

			// Removal waits for this second pass so the list is not changed while it is being
			// scanned.
			while (pltsToRemove.Count > 0)
			{
				var plt = pltsToRemove[0];
				pltsToRemove.RemoveAt(0);
				platoons.Remove(plt);
				PlatoonRemoved?.Invoke(plt);
			}
		}

		private void AddInsidePlatoons()
		{
			foreach (var plt in GameQueries.GetAllPlatoons())
			{
				// Platoons flagged disableCapPoints are never added, but platoons already listed
				// are not dropped because of the flag.
				if (plt.disableCapPoints)
				{
					continue;
				}

				if (platoons.Contains(plt))
				{
					continue;
				}

				if (IsInside(plt))
				{
					platoons.Add(plt);
					PlatoonAdded?.Invoke(plt);
				}
			}
		}

		private bool IsInside(PlatoonCore plt)
		{
			// A platoon counts when its distance from the zone, as GetDistanceTo measures it, is
			// at most its formation width.
			return queries.GetDistanceTo(plt.GetPosition()) <= plt.parameters.formationWidth;
		}

		private void ZoneStateChangedHandler()
		{
			// Every listed platoon gets a removal event before the list is emptied. The next
			// scheduled refresh adds back any platoon that is still near.
			for (var i = 0; i < platoons.Count; i++)
			{
				PlatoonRemoved?.Invoke(platoons[i]);
			}

			platoons.Clear();
		}

		#region Debug

		private void OnDrawGizmos()
		{
			for (var i = 0; i < platoons.Count; i++)
			{
				if (NullChecks.IsNull(platoons[i]))
					continue;

				GizmoText.DrawText(platoons[i].name, core.position, Color.green, 11, 12 * i);
			}
		}

		#endregion
	}
}
