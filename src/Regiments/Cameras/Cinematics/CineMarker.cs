/*
 * Tags a GameObject with an integer markerID and, in Start, registers it with CineMarkerManager
 * for lookup by ID when a manager exists, unregistering on destroy. AddMarker sets the ID right
 * after AddComponent and before Start runs, so registration sees the assigned ID.
 */
using UnityEngine;

namespace meldefen.Regiments.Cameras.Cinematics
{
	public class CineMarker : MonoBehaviour
	{
		private void Start()
		{
			if (CineMarkerManager.active == null)
			{
				return;
			}
			CineMarkerManager.active.Register(this);
		}

		private void OnDestroy()
		{
			if (CineMarkerManager.active == null)
			{
				return;
			}
			CineMarkerManager.active.Unregister(this);
		}

		public static void AddMarker(GameObject go, int markerID)
		{
			CineMarker cineMarker = go.AddComponent<CineMarker>();
			cineMarker.markerID = markerID;
		}

		public static void AddMarker(Transform tr, int markerID)
		{
			CineMarker.AddMarker(tr.gameObject, markerID);
		}

		public int markerID;
	}
}
