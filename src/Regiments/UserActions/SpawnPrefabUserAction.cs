/*
 * Spawns the selected prefab through the pool manager at the cursor's terrain point, raised by
 * vertOffset along world up, with identity rotation. Spawned objects are parented to a scene
 * object named by folderName, which LazyInit finds or creates. Subclasses can override
 * parentObject to put them elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
	public class SpawnPrefabUserAction : SpawnUserAction
	{
		public override List<UnityEngine.Object> spawnObjects
		{
			get
			{
				return this.prefabs.Cast<UnityEngine.Object>().ToList<UnityEngine.Object>();
			}
		}

		protected virtual GameObject parentObject
		{
			get
			{
				return LazyInit.FindOrInitObjectByName(this.folderName);
			}
		}

		protected override bool IsEmpty()
		{
			return this.prefabs == null || this.prefabs.Count == 0;
		}

		protected override void SpawnElementUnderCursor()
		{
			if (!CursorData.active.isInPlayField)
			{
				return;
			}
			PoolsManager.Instantiate(this.prefabs[base.currentItemIndex], CursorData.active.terrainPosition + Vector3.up * this.vertOffset, Quaternion.identity, this.parentObject.transform, true);
		}

		public string folderName = "DebugPrefabs";

		public List<GameObject> prefabs;

		public float vertOffset;
	}
}
