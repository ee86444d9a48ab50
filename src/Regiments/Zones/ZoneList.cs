/*
 * Zone lists that raise events on add and remove, plus lookups by owner, by platoon inside and by
 * distance.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Platoons;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.Zones
{
	public static class ZoneListExtensions
	{
		/// <summary>
		/// Returns the closest zone to the reference point.
		/// Returns null if there is no such zone.
		/// </summary>
		public static T FindClosestZone<T>(this IEnumerable<T> zones, Vector3 refPoint, bool excludeContaining = false) where T : GameplayZoneBase
		{
			// return null if for any reason there is no zones
			if (zones.Count() == 0)
			{
				return null;
			}

			// With excludeContaining set, zones that contain the reference point are dropped. If
			// that leaves none, the result is null.
			IEnumerable<T> validZones = excludeContaining ? zones.Where(z => !z.core.queries.IsInside(refPoint)) : zones;

			// Picks the zone with the smallest distance, as measured by each zone's
			// ZoneQueries.GetDistanceTo.
			return validZones.Count() == 0 ? null : System.Linq.Enumerable.MinBy(validZones, z => z.core.queries.GetDistanceTo(refPoint));
		}
	}

	/// <summary>
	/// Zone wraper with events.
	/// </summary>
	public class ZoneList<T> : List<T> where T : GameplayZoneBase
	{
		#region Events

		public event System.Action<T> ZoneAdded;
		public event System.Action<T> ZoneRemoved;

		#endregion Events

		#region Modification Requests

		/// <summary>
		/// These methods hide the List&lt;T&gt; members rather than override them, so calls made
		/// through a List&lt;T&gt; or interface reference skip the events.
		/// </summary>
		public new void Add(T item)
		{
			base.Add(item);
			ZoneAdded?.Invoke(item);
		}

		public new void AddRange(IEnumerable<T> items)
		{
			base.AddRange(items);
			// The events fire only after the whole range has been added.
			items.ForEach(i => ZoneAdded?.Invoke(i));
		}

		public new void Remove(T item)
		{
			base.Remove(item);
			// The event fires even when the item was not in the list.
			ZoneRemoved?.Invoke(item);
		}

		#endregion Modification Requests

		public IEnumerable<T> FindAllZonesForSide(eSides side)
		{
			return this.Where(z => z.core.allegiance.BelongsTo(side));
		}

		public IEnumerable<T> FindAllZonesLinkedToCommander(Commander commander)
		{
			return this.Where(z => z.core.allegiance.BelongsTo(commander));
		}

		public IEnumerable<T> FindAllZonesWithPlatoonInside(PlatoonCore platoon)
		{
			return this.Where(z => IsInValidZone(z.core, platoon));
		}

		public T FindClosestZoneForCommander(Commander commander, Vector3 refPoint, bool excludeContaining = false)
		{
			return FindAllZonesLinkedToCommander(commander).FindClosestZone(refPoint, excludeContaining);
		}

		public bool HavePlatoonInside(PlatoonCore platoon) => FindContainingZone(platoon) != null;

		/// <summary>
		/// Returns the first zone in list order that belongs to the platoon's commander and lists
		/// the platoon. Null entries are skipped.
		/// </summary>
		public T FindContainingZone(PlatoonCore platoon)
		{
			for (var i = 0; i < Count; i++)
			{
				var zone = this[i];

				if (NullChecks.isNotNull(zone) && IsInValidZone(zone.core, platoon))
				{
					return this[i];
				}
			}

			return null;
		}

		private bool IsInValidZone(ZoneCore zcore, PlatoonCore platoon)
		{
			if (NullChecks.IsNull(zcore))
			{
				return false;
			}

			// A platoon counts as inside only a zone held by the same side as its commander.
			return zcore.allegiance.BelongsTo(platoon.commander) && zcore.pltLister.platoons.Contains(platoon);
		}
	}
}
