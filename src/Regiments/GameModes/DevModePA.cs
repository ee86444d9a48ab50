/*
 * Scene component holding red and blue spawn point arrays for the dev mode. It draws them with
 * labelled hints as editor gizmos.
 */
using UnityEngine;
using meldefen.Mapping.GPPoints;

namespace meldefen.Regiments.GameModes {
	public class DevModePA : PABase<GPMapPoint> {
		public MultiplePointArray redSpawns;
		public MultiplePointArray blueSpawns;


		protected virtual void OnDrawGizmos() {
			// If either array is unassigned, nothing is drawn at all, not even the side that is
			// set.
			if (redSpawns == null || blueSpawns == null) {
				return;
			}

			DrawSpawns(redSpawns.points, redSpawns.color);
			DrawHints(redSpawns.points, "DevRed", redSpawns.color, 12);

			DrawSpawns(blueSpawns.points, blueSpawns.color);
			DrawHints(blueSpawns.points, "DevBlue", blueSpawns.color, 12);
		}
	}
}
