/*
 * Creates wreck objects for destroyed land, static, helicopter and air units and keeps per-kind
 * record lists that are thinned over time. The Load methods and the helicopter and air methods add
 * a record, while the MakeUnitWreck overloads only build and return the wreck. Most wrecks are
 * spawned under the DeadUnits structure marker through a shared helper. SceneUpdate ages unit,
 * static and helicopter records every frame; ClearCoroutine, started on scene setup and stopped on
 * unloading, checks once per real second whether counts reach level-of-detail limits and
 * deactivates one old, off-screen wreck at a time. Air unit records are not aged or cleared here.
 */
namespace meldefen.Regiments
{
	using global::meldefen.Regiments.Aircraft;
	using global::meldefen.Regiments.Cameras;
	using global::meldefen.Regiments.Units;
	using global::meldefen.Regiments.Units.Rigging;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	public class WreckManager : SceneBehaviour
	{
		/// <summary>
		/// Indexed by the video settings LOD level, so the level must be a valid index; the unit
		/// limit counts unit and static wrecks together.
		/// </summary>
		public int[] unitWreckLimits = new int[] { 160, 100, 50 };
		public int[] heloWreckLimits = new int[] { 60, 40, 20 };

		private static SceneSingletonAccessor<WreckManager> ia = new SceneSingletonAccessor<WreckManager>(false);

		public static WreckManager active
		{
			get { return ia.instance; }
		}

		public List<UnitWreckRecord> unitWrecks;
		public List<HeloWreckRecord> heloWrecks;
		public List<StaticWreckRecord> staticWrecks;
		public List<AirUnitWreckRecord> airUnitWrecks;
		public List<WreckPieceRecord> wreckPieces;

		RegimentsCameraController regCamera;

		/// <summary>
		/// A unit or static wreck must have aged 240 seconds, and a helicopter wreck 360, before it
		/// can be removed.
		/// </summary>
		const float unitTimeLimit = 4 * 60f;
		const float heloTimeLimit = 6 * 60f;

		/// <summary>
		/// Rotating probe positions for ClearCoroutine; each is taken modulo its list count, so any
		/// value is a valid starting point.
		/// </summary>
		int unitCounter = 0;
		int heloCounter = 0;

		protected override void Awake()
		{
			base.Awake();

			unitWrecks = new List<UnitWreckRecord>();
			heloWrecks = new List<HeloWreckRecord>();
			staticWrecks = new List<StaticWreckRecord>();
			airUnitWrecks = new List<AirUnitWreckRecord>();
		}

		protected override void OnSceneSetUp()
		{
			base.OnSceneSetUp();

			StartCoroutine(ClearCoroutine());
			regCamera = RegimentsCameraController.active;
		}

		protected override void OnSceneUnloading()
		{
			base.OnSceneUnloading();
			StopAllCoroutines();
		}

		/// <summary>
		/// Scaled deltaTime stops the ageing while the game time scale is zero.
		/// </summary>
		protected override void SceneUpdate()
		{
			base.SceneUpdate();

			for (int i = 0; i < unitWrecks.Count; i++)
			{
				unitWrecks[i].timeAlive += Time.deltaTime;
			}
			for (int i = 0; i < staticWrecks.Count; i++)
			{
				staticWrecks[i].timeAlive += Time.deltaTime;
			}
			for (int i = 0; i < heloWrecks.Count; i++)
			{
				heloWrecks[i].timeAlive += Time.deltaTime;
			}
		}

		IEnumerator ClearCoroutine()
		{
			// One wait object is reused for the per-second pass instead of allocating a new one
			// each loop.
			var wfs = new WaitForSecondsRealtime(1f);

			unitCounter = heloCounter = 0;

			while (true)
			{
				// Limits are read on every pass, so an LOD change takes effect without restarting
				// the coroutine.
				int wreckLimit = unitWreckLimits[SettingsManager.active.videoSettings.LODLevel];
				int heloWreckLimit = heloWreckLimits[SettingsManager.active.videoSettings.LODLevel];

				// Makes up to 10 probes, each checking one unit and one static wreck at
				// unitCounter modulo that list's count, e.g. counter 9 with 7 unit wrecks probes
				// index 2. The first removal breaks out, so a pass removes at most one.
				if (unitWrecks.Count + staticWrecks.Count >= wreckLimit)
				{
					for (int i = 0; i < 10; i++)
					{
						unitCounter++;

						if (unitWrecks.Count > 0)
						{
							var wreckIndex = unitCounter % unitWrecks.Count;
							var wreck = unitWrecks[wreckIndex];

							// A wreck goes only when old enough and not in the camera frustum with
							// a margin of 10, so nothing vanishes on screen.
							if (wreck.timeAlive >= unitTimeLimit && !regCamera.IsInFrustrum(wreck.hullTr.position, 10))
							{
								unitWrecks.RemoveAt(wreckIndex);

								wreck.coreGO.SetActive(false);
								if (wreck.hasTrench && NullChecks.isNotNull(wreck.trenchGO))
								{
									wreck.trenchGO.SetActive(false);
								}
								// Jumps to a random index after a removal so later probes do not
								// start from the same part of the list.
								unitCounter = Random.Range(0, unitWrecks.Count);

								// A random 2 to 4 real-second pause spaces successive removals.
								yield return new WaitForSecondsRealtime(Random.Range(2f, 4f));

								break;
							}
						}

						if (staticWrecks.Count > 0)
						{
							var wreckIndex = unitCounter % staticWrecks.Count;
							var wreck = staticWrecks[wreckIndex];

							if (wreck.timeAlive >= unitTimeLimit && !regCamera.IsInFrustrum(wreck.hullTr.position, 10))
							{
								staticWrecks.RemoveAt(wreckIndex);

								wreck.coreGO.SetActive(false);
								if (wreck.hasTrench && NullChecks.isNotNull(wreck.trenchGO))
								{
									wreck.trenchGO.SetActive(false);
								}
								unitCounter = Random.Range(0, staticWrecks.Count);

								yield return new WaitForSecondsRealtime(Random.Range(2f, 4f));

								break;
							}
						}
					}
				}

				if (heloWrecks.Count >= heloWreckLimit)
				{
					for (int i = 0; i < 10; i++)
					{
						// The post-increment advances the probe for the next iteration before the
						// index is used.
						var wreckIndex = heloCounter++ % heloWrecks.Count;
						var wreck = heloWrecks[wreckIndex];

						if (wreck.timeAlive >= heloTimeLimit && !regCamera.IsInFrustrum(wreck.position, 10))
						{
							heloWrecks.RemoveAt(wreckIndex);

							wreck.coreGO.SetActive(false);
							heloCounter = Random.Range(0, heloWrecks.Count);

							yield return new WaitForSecondsRealtime(Random.Range(2f, 4f));

							break;
						}
					}
				}

				// Waits one real second before rechecking the limits.
				yield return wfs;
			}
		}

		/// <summary>
		/// Spawns with a random death offset and copies live turret rotations onto the wreck's
		/// turret markers by index, so the dead template needs at least as many turret markers, in
		/// the same order, as the live unit. No record is added here.
		/// </summary>
		public GameObject MakeUnitWreck(UnitCore unit, UnitStaticMPSVisualRig visualRig, CamoParameters camoParams, out List<ModelPartMarker> deadTurrets)
		{
			var deadGO = DoCommonUnitWreck(visualRig, camoParams, unit.position, unit.rotation, true);
			var liveTurrets = ModelPartMarker.FindMarkers(unit.gameObject, ModelPart.eModelPart.turret, true);
			deadTurrets = ModelPartMarker.FindMarkers(deadGO, ModelPart.eModelPart.turret, true);

			for (int i = 0; i < liveTurrets.Count; i++)
			{
				deadTurrets[i].transform.rotation = liveTurrets[i].transform.rotation;
			}

			return deadGO;
		}

		/// <summary>
		/// Same as the static-rig overload but for land rigs.
		/// </summary>
		public GameObject MakeUnitWreck(UnitCore unit, UnitLandMPSVisualRig visualRig, CamoParameters camoParams, out List<ModelPartMarker> deadTurrets)
		{
			var deadGO = DoCommonUnitWreck(visualRig, camoParams, unit.position, unit.rotation, true);
			var liveTurrets = ModelPartMarker.FindMarkers(unit.gameObject, ModelPart.eModelPart.turret, true);
			deadTurrets = ModelPartMarker.FindMarkers(deadGO, ModelPart.eModelPart.turret, true);

			for (int i = 0; i < liveTurrets.Count; i++)
			{
				deadTurrets[i].transform.rotation = liveTurrets[i].transform.rotation;
			}

			return deadGO;
		}

		/// <summary>
		/// Rebuilds a saved unit wreck from stored matrices without the random sink and tilt,
		/// applies one turret pose to every turret marker while keeping the first for the record,
		/// and instantiates a trench under the wreck when requested.
		/// </summary>
		public GameObject LoadUnitWreck(
			UnitLandMPSVisualRig visualRig,
			CamoParameters camoParams,
			Matrix4x4 hullTRS,
			bool applyTurret, Matrix4x4 turretTRS,
			bool applyTrench, Matrix4x4 trenchTRS,
			bool wasBlownUp)
		{
			var wreckGO = DoCommonUnitWreck(visualRig, camoParams, hullTRS._T(), hullTRS._R(), false);
			var turretMarkers = ModelPartMarker.FindMarkers(wreckGO, ModelPart.eModelPart.turret, true);

			Transform turretTR = null;
			if (applyTurret)
			{
				for (int i = 0; i < turretMarkers.Count; i++)
				{
					turretMarkers[i].transform.SetTRS(turretTRS);
				}

				turretTR = turretMarkers.Count > 0 ? turretMarkers[0].transform : null;
			}

			Transform trenchTR = null;
			if (applyTrench)
			{
				var trenchGO = PoolsManager.Instantiate(visualRig.trenchPrefab, wreckGO.transform, true);
				trenchGO.transform.SetTRS(trenchTRS);
				trenchTR = trenchGO.transform;
			}

			var record = new UnitWreckRecord(camoParams, visualRig, wreckGO, wreckGO.transform, turretTR, trenchTR, trenchTRS, wasBlownUp);
			unitWrecks.Add(record);

			return wreckGO;
		}

		/// <summary>
		/// Static counterpart of LoadUnitWreck; the record has no blown-up flag.
		/// </summary>
		public GameObject LoadStaticWreck(
			UnitStaticMPSVisualRig visualRig,
			CamoParameters camoParams,
			Matrix4x4 hullTRS,
			bool applyTurret, Matrix4x4 turretTRS,
			bool applyTrench, Matrix4x4 trenchTRS)
		{
			var wreckGO = DoCommonUnitWreck(visualRig, camoParams, hullTRS._T(), hullTRS._R(), false);
			var turretMarkers = ModelPartMarker.FindMarkers(wreckGO, ModelPart.eModelPart.turret, true);

			Transform turretTR = null;
			if (applyTurret)
			{
				for (int i = 0; i < turretMarkers.Count; i++)
				{
					turretMarkers[i].transform.SetTRS(turretTRS);
				}

				turretTR = turretMarkers.Count > 0 ? turretMarkers[0].transform : null;
			}

			Transform trenchTR = null;
			if (applyTrench)
			{
				var trenchGO = PoolsManager.Instantiate(visualRig.trenchPrefab, wreckGO.transform, true);
				trenchGO.transform.SetTRS(trenchTRS);
				trenchTR = trenchGO.transform;
			}

			var record = new StaticWreckRecord(camoParams, visualRig, wreckGO, wreckGO.transform, turretTR, trenchTR, trenchTRS);
			staticWrecks.Add(record);
			return wreckGO;
		}

		/// <summary>
		/// UpgradeReadiness runs before deadTemplate is read, and the object is activated only
		/// after its draw and camo components are added and initialized.
		/// </summary>
		private GameObject DoCommonUnitWreck(UnitVisualRigBase visualRig, CamoParameters camoParams, Vector3 hullPos, Quaternion hullRot, bool applyExtraOffset)
		{
			visualRig.UpgradeReadiness(true);
			GameObject deadGO = PoolsManager.Instantiate(visualRig.deadTemplate, StructMarkerManager.GetGO(eStructureMarkers.DeadUnits, false).transform, true);
			deadGO.transform.SetPositionAndRotation(hullPos, hullRot);

			if (applyExtraOffset)
			{
				ApplyDeathOffset(deadGO);
			}

			deadGO.AddComponent<DeadUnitDrawController>();
			deadGO.AddComponent<DeadUnitMPIUpdater>().Init(camoParams);
			deadGO.transform.parent = StructMarkerManager.GetGO(eStructureMarkers.DeadUnits, false).transform;
			deadGO.SetActive(true);

			return deadGO;
		}

		/// <summary>
		/// Uses WPUtils.Instantiate instead of the pool, and the record keeps the spawn position,
		/// which the clearing frustum test uses.
		/// </summary>
		public GameObject MakeHeloWreck(UnitHeloMPSVisualRig visualRig, Vector3 position, Quaternion rotation)
		{
			visualRig.UpgradeReadiness(true);
			var deadHelo = WPUtils.Instantiate(visualRig.wreckPrefab, StructMarkerManager.GetGO(eStructureMarkers.DeadUnits, false).transform, false);
			deadHelo.transform.position = position;
			deadHelo.transform.rotation = rotation;

			var record = new HeloWreckRecord(visualRig, deadHelo, position, rotation);
			heloWrecks.Add(record);

			return deadHelo;
		}

		/// <summary>
		/// Scatters 6 to 11 random pieces (integer Random.Range excludes its upper bound) around
		/// the position, aligned to the map height and lifted 0.5 units; each piece stores its
		/// source prefab and is stopped. Returns an empty list when the rig has no pieces.
		/// </summary>
		public List<GameObject> MakeAirUnitWreck(AirUnitVisualRig visualRig, Vector3 position)
		{
			if (visualRig.wreckPieces.IsNullOrEmpty())
			{
				return new List<GameObject>();
			}

			var newGOs = new List<GameObject>();
			var parent = StructMarkerManager.GetGO(eStructureMarkers.DeadUnits, false).transform;
			var count = Random.Range(6, 12);

			for (int i = 0; i < count; i++)
			{
				var prefab = visualRig.wreckPieces.GetRandom();
				var go = PoolsManager.Instantiate(prefab, parent, true);
				go.transform.rotation = Random.rotation;
				go.transform.position = MapHeightQueries.GetAlignedPosition(position.RandomizeCircular(5, 20), false);
				go.transform.position += Vector3.up * 0.5f;
				newGOs.Add(go);

				var wreckPiece = go.GetComponentInChildren<WreckPieceController>();
				wreckPiece.prefabReference = prefab;
				wreckPiece.Stop();
			}

			var record = new AirUnitWreckRecord(visualRig, position);
			airUnitWrecks.Add(record);

			return newGOs;
		}

		private void ApplyDeathOffset(GameObject deadGO)
		{
			// Sinks the wreck 0.05 to 0.15 units and tilts it by integer degrees, -4 to 3 on x and
			// -10 to 9 on z, since integer Random.Range excludes its maximum.
			var sinkDepth = Random.Range(0.05f, 0.15f);
			var rot = Quaternion.Euler(Random.Range(-4, 4), 0, Random.Range(-10, 10));
			deadGO.transform.position -= sinkDepth * Vector3.up;
			deadGO.transform.rotation *= rot;
		}
	}
}
