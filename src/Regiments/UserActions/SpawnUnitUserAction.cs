/*
 * Spawns a platoon of the selected type at the cursor through the assigned commander's platoon
 * factory. Camo and decal parameters replace the construction data's values only when they are
 * assigned in the inspector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.GUI.PlayerGUI.DebugPanels;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
	public class SpawnUnitUserAction : SpawnUserAction
	{
		public override List<UnityEngine.Object> spawnObjects
		{
			get
			{
				return this.platoons.Cast<UnityEngine.Object>().ToList<UnityEngine.Object>();
			}
		}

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
			PlatoonConstructionData platoonConstructionData = new PlatoonConstructionData(this.platoons[base.currentItemIndex], CursorData.active.terrainPosition);
			if (this.camoParams != null)
			{
				platoonConstructionData.camoParams = this.camoParams;
			}
			if (this.decalParams != null)
			{
				platoonConstructionData.decalParams = this.decalParams;
			}
			// While the spawner panel's one-unit override is on, the platoon is capped at a single
			// unit; otherwise the construction data's own maximum stands.
			if (SpawnerPanel.active.plt1unitSpawnOverride.isOn)
			{
				platoonConstructionData.maxUnitCount.value = 1;
			}
			base.commander.platoonFactory.SpawnPlatoon(platoonConstructionData);
		}

		public CamoParameters camoParams;

		public DecalParameters decalParams;

		public List<PlatoonParameters> platoons;
	}
}
