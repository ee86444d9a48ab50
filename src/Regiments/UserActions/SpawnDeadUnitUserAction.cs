/*
 * On a left click, spawns the dead-unit template of the selected platoon type at the cursor and
 * damages the terrain there. The visual rig is upgraded before its dead template is read. The
 * instance gets a random yaw and draw and camo-updating components initialised with camoParams,
 * and is parented under the dead-units marker object before it is activated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.Units;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
	public class SpawnDeadUnitUserAction : SpawnUserAction
	{
		public override List<UnityEngine.Object> spawnObjects
		{
			get
			{
				return this.platoons.Cast<UnityEngine.Object>().ToList<UnityEngine.Object>();
			}
		}

		/// <summary>
		/// Returns true when there is nothing to spawn, which makes SceneUpdate skip.
		/// </summary>
		protected override bool IsEmpty()
		{
			return this.platoons == null || this.platoons.Count == 0;
		}

		protected override void SpawnElementUnderCursor()
		{
			if (!CursorData.active.isInPlayField)
			{
				return;
			}
			Units.Rigging.UnitVisualRigBase visualRig = this.platoons[base.currentItemIndex].unitParameters.visualRig;
			visualRig.UpgradeReadiness(true);
			Vector3 terrainPosition = CursorData.active.terrainPosition;
			// Integer Random.Range excludes its maximum, so the yaw is a whole degree from -180 to
			// 179.
			Quaternion rotation = Quaternion.Euler(0f, UnityEngine.Random.Range(-180, 180), 0f);
			GameObject deadUnit = UnityEngine.Object.Instantiate<GameObject>(visualRig.deadTemplate, terrainPosition, rotation);
			deadUnit.AddComponent<DeadUnitDrawController>();
			deadUnit.AddComponent<DeadUnitMPIUpdater>().Init(this.camoParams);
			deadUnit.transform.parent = StructMarkerManager.GetGO(eStructureMarkers.DeadUnits, false).transform;
			deadUnit.SetActive(true);
			// The map-damage radius is likewise a whole number from 4 to 7.
			MapDamageData data = new MapDamageData(new MapDamageValues(1f, 1f, 0f, 1f), UnityEngine.Random.Range(4, 8), false, false, true, false);
			MapDamageManager.active.ApplyMapDamage(terrainPosition, data, true);
		}

		public CamoParameters camoParams;

		public List<PlatoonParameters> platoons;
	}
}
