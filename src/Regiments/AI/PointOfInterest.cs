/*
 * Pairs a position tracker with a ranger. The position overload wraps a fixed point and builds a
 * BasicRanger from 0 and the given range, which defaults to 10.
 */
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.PositionTrackers;
using UnityEngine;

namespace meldefen.Regiments.AI {
	public class PointOfInterest {
		public ITracker tracker;
		public IRanger ranger;

		public PointOfInterest(ITracker tracker, IRanger ranger) {
			this.tracker = tracker;
			this.ranger = ranger;
		}
		
		public PointOfInterest(Vector3 pos, float range = 10f) {
			this.tracker = new PositionTracker(pos);
			this.ranger = new BasicRanger(0, range);
		}
	}	
}
