/*
 * Global registry mapping marker IDs to CineMarkers. Markers add and remove themselves.
 * GetTransform looks up an ID and, on a miss, scans every loaded CineMarker and registers the
 * first match, so later lookups hit the dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Cameras.Cinematics
{
	public class CineMarkerManager : GlobalBehaviour
	{
		public static CineMarkerManager active
		{
			get
			{
				return CineMarkerManager.ia.instance;
			}
		}

		public void Register(CineMarker marker)
		{
			if (this.dictionary.ContainsKey(marker.markerID))
			{
				// IDs must be unique; a second marker with the same ID throws rather than
				// replacing the first.
				throw new Exception("Marker " + marker.markerID.ToString() + "  already registered");
			}
			this.dictionary.Add(marker.markerID, marker);
		}

		public void Unregister(CineMarker marker)
		{
			if (!this.dictionary.Remove(marker.markerID))
			{
				// Removing an ID that is not in the dictionary throws.
				throw new Exception("Trying to unregister a Marker " + marker.markerID.ToString() + " that was not registered");
			}
		}

		/// <summary>
		/// Goes through the static active instance. A marker that is not found returns null when
		/// nullAllowed is true and throws otherwise.
		/// </summary>
		public static Transform GetTransform(int markerID, bool nullAllowed = false)
		{
			CineMarker cineMarker;
			if (!CineMarkerManager.active.dictionary.TryGetValue(markerID, out cineMarker))
			{
				cineMarker = CineMarkerManager.active.FallbackSearch(markerID);
				if (cineMarker == null)
				{
					if (nullAllowed)
					{
						return null;
					}
					throw new Exception("Failed to find marker " + markerID.ToString());
				}
			}
			return cineMarker.transform;
		}

		private CineMarker FallbackSearch(int markerID)
		{
			CineMarker[] markers = UnityEngine.Object.FindObjectsOfType<CineMarker>();
			for (int i = 0; i < markers.Length; i++)
			{
				if (markers[i].markerID == markerID)
				{
					// The match is added to the dictionary so the next lookup of this ID skips the
					// scan.
					this.Register(markers[i]);
					return markers[i];
				}
			}
			return null;
		}

		private Dictionary<int, CineMarker> dictionary = new Dictionary<int, CineMarker>();

		private static SingletonAccessor<CineMarkerManager> ia = new SingletonAccessor<CineMarkerManager>(false);
	}
}
