/*
 * Puts a CineMarker with markerID on the platoon spawned by the SpawnPlatoonScriptEvent on the
 * same object. The marker goes either on the platoon's center or on one of its units. If a platoon
 * already exists at Start, the marker is added at once. Otherwise the component waits for the
 * event's next firing and then unsubscribes, so the marker is added only once.
 */
using UnityEngine;
using meldefen.Regiments.MissionScript;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.Cameras.Cinematics
{
	public class AddCineMarkerToSpawnedUnit : MonoBehaviour
	{
		private void Start()
		{
			this.scriptEvent = base.GetComponent<SpawnPlatoonScriptEvent>();
			if (NullChecks.IsNotNull(this.scriptEvent.lastSpawnedInstance))
			{
				this.AddMarker(this.scriptEvent.lastSpawnedInstance);
				return;
			}
			this.scriptEvent.EventFired += this.EventFiredHandler;
		}

		private void OnDisable()
		{
			// Unsubscribing covers the case where the object is disabled before the event ever
			// fired; removing a handler that was never added does nothing.
			this.scriptEvent.EventFired -= this.EventFiredHandler;
		}

		private void EventFiredHandler()
		{
			this.scriptEvent.EventFired -= this.EventFiredHandler;
			this.AddMarker(this.scriptEvent.lastSpawnedInstance);
		}

		private void AddMarker(PlatoonCore plt)
		{
			// A unitID of -1 selects the platoon center, and 0 to 4 index into plt.units.
			if (this.unitID == -1)
			{
				CineMarker.AddMarker(plt.centerTransform, this.markerID);
				return;
			}
			CineMarker.AddMarker(plt.units[this.unitID].mainTransform, this.markerID);
		}

		private SpawnPlatoonScriptEvent scriptEvent;

		public int markerID;

		[Range(-1f, 4f)]
		public int unitID = -1;
	}
}
