/*
 * Base for per-mode zone managers. Its helpers disable zones already in the scene and create
 * spawn, composite starting and condition zones from map points through the active MapZoneFactory.
 * Each creating helper skips points that are not active and enabled, and returns the zones it made
 * in point order.
 */
using meldefen.Regiments.Zones;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
	public abstract class GameModeZoneManagerBase : SceneBehaviour {

        #region Fields & Props
        /// <summary>
        /// 24 localisation IDs in Greek letter order.
        /// </summary>
        public static readonly List<string> objZoneLocIDs_Greek = new List<string>() { "LS_Zone_Alpha", "LS_Zone_Beta", "LS_Zone_Gamma", "LS_Zone_Delta", "LS_Zone_Epsilon", "LS_Zone_Zeta", "LS_Zone_Eta", "LS_Zone_Theta", "LS_Zone_Iota", "LS_Zone_Kappa", "LS_Zone_Lambda", "LS_Zone_Mu", "LS_Zone_Nu", "LS_Zone_Xi", "LS_Zone_Omicron", "LS_Zone_Pi", "LS_Zone_Rho", "LS_Zone_Sigma", "LS_Zone_Tau", "LS_Zone_Upsilon", "LS_Zone_Phi", "LS_Zone_Chi", "LS_Zone_Psi", "LS_Zone_Omega", };
        /// <summary>
        /// 26 localisation IDs, A to Z. MakeConditionZones indexes this list by point index, so a
        /// point at index 26 or higher throws ArgumentOutOfRangeException.
        /// </summary>
        public static readonly List<string> objZoneLocIDs_NPA = new List<string>() { "LS_Zone_NPA_A", "LS_Zone_NPA_B", "LS_Zone_NPA_C", "LS_Zone_NPA_D", "LS_Zone_NPA_E", "LS_Zone_NPA_F", "LS_Zone_NPA_G", "LS_Zone_NPA_H", "LS_Zone_NPA_I", "LS_Zone_NPA_J", "LS_Zone_NPA_K", "LS_Zone_NPA_L", "LS_Zone_NPA_M", "LS_Zone_NPA_N", "LS_Zone_NPA_O", "LS_Zone_NPA_P", "LS_Zone_NPA_Q", "LS_Zone_NPA_R", "LS_Zone_NPA_S", "LS_Zone_NPA_T", "LS_Zone_NPA_U", "LS_Zone_NPA_V", "LS_Zone_NPA_W", "LS_Zone_NPA_X", "LS_Zone_NPA_Y", "LS_Zone_NPA_Z", };
        #endregion


        #region Methods
        /// <summary>
        /// Deactivates the core of every ObjectiveZone and SpawnZone that FindObjectsOfType
        /// returns.
        /// </summary>
        protected virtual void DisableExistingZones() {
			var oZones = FindObjectsOfType<ObjectiveZone>().ToList();
			var sZones = FindObjectsOfType<SpawnZone>().ToList();

			oZones.ForEach(z => z.core.SetActive(false));
			sZones.ForEach(z => z.core.SetActive(false));
		}

		/// <summary>
		/// Each zone gets size 225 at the point's exact world position.
		/// </summary>
		protected virtual List<SpawnZone> MakeSpawnZones(eSides side, List<Mapping.GPPoints.GPMapPoint> points) {
			var lst = new List<SpawnZone>();
			
			for (int i = 0; i < points.Count; i++) {
				if (points[i].isActiveAndEnabled) {
					var pos = points[i].worldPos;
					
					var zone = Zones.MapZoneFactory.active.MakeSpawnZone(side, pos, 225f).GetComponent<SpawnZone>();
					
					// Red zones get far ally reach and natural enemy reach, and every other side
					// gets the reverse. For example, a Blue zone gets allyReach Natural and
					// enyReach Far.
					zone.core.allyReach = side == eSides.Red ? eZoneReach.Far : eZoneReach.Natural;
					zone.core.enyReach = side == eSides.Red ? eZoneReach.Natural : eZoneReach.Far;

					lst.Add(zone);
				}
				
			}

			return lst;
		}
		
		/// <summary>
		/// Works like MakeSpawnZones, but builds composite starting zones, taking the SpawnZone
		/// component from the object the factory returns.
		/// </summary>
		protected virtual List<SpawnZone> MakeCompositeStartZones(eSides side, List<Mapping.GPPoints.GPMapPoint> points) {
			var lst = new List<SpawnZone>();
			
			for (int i = 0; i < points.Count; i++) {
				if (points[i].isActiveAndEnabled) {
					var pos = points[i].worldPos;
					
					var zone = Zones.MapZoneFactory.active.MakeCompositeStartingZone(side, pos, 225f).GetComponent<SpawnZone>();
					
					zone.core.allyReach = side == eSides.Red ? eZoneReach.Far : eZoneReach.Natural;
					zone.core.enyReach = side == eSides.Red ? eZoneReach.Natural : eZoneReach.Far;

					lst.Add(zone);
				}
				
			}

			return lst;
		}

		/// <summary>
		/// Every zone is green, has size 150 and shares the same condition delegate.
		/// </summary>
		protected virtual List<ConditionZone> MakeConditionZones(ConditionDelegate condition, List<Mapping.GPPoints.GPMapPoint> points) {
			var lst = new List<ConditionZone>();

			for (int i = 0; i < points.Count; i++) {
				if (points[i].isActiveAndEnabled) {
					// Takes the point's rndWorldPos instead of its worldPos.
					var pos = points[i].rndWorldPos;

					// The name is the raw point index, so skipped points leave gaps. If only
					// points 0 and 2 are active, the zones are named "0" and "2" with IDs NPA_A
					// and NPA_C.
					var zone = MapZoneFactory.active.MakeConditionZone(i.ToString(), objZoneLocIDs_NPA[i], Color.green, condition, pos, 150f);
					
					lst.Add(zone);
				}
			}

			return lst;
		}

		/// <summary>
		/// Accepts every deployment zone unless a subclass overrides this.
		/// </summary>
		public virtual bool IsValidDeploymentZone(DeploymentZone zone) {
			return true;
		}
		#endregion
	}
}
