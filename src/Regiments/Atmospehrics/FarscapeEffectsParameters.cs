/*
 * Holds day and night prefab lists; StaticAtmosphereManager spawns one random entry from the list
 * that matches the current atmosphere's isNight flag.
 */
using UnityEngine;

using System.Collections.Generic;

namespace meldefen.Regiments.Atmospehrics {
	[CreateAssetMenu(menuName = "SceneRendering/Farscape Effects")]
	public class FarscapeEffectsParameters : ScriptableObject {
		public List<GameObject> daytimePrefabs; 
		public List<GameObject> nighttimePrefabs;


		#region Lifecycle
		#endregion

		#region Methods
		#endregion

		#region Handlers
		#endregion
	}
}
