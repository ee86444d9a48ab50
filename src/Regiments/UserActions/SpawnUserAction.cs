/*
 * Shared left-click spawning for the debug spawners. When debug actions are allowed, this spawner
 * is active and the cursor is not over UI, a mouse press spawns item currentItemIndex of the
 * subclass's list through SpawnElementUnderCursor.
 */
using System;
using System.Collections.Generic;
using meldefen.Regiments.Commanders;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
	public abstract class SpawnUserAction : DebugUserAction
	{
		public abstract List<UnityEngine.Object> spawnObjects { get; }

		protected abstract bool IsEmpty();

		protected abstract void SpawnElementUnderCursor();

		protected override void SceneUpdate()
		{
			base.SceneUpdate();
			if (!isAllowed)
			{
				return;
			}
			if (this.isActive && !CursorData.active.isOverUI && Input.GetMouseButtonDown(0))
			{
				// An empty list has nothing to spawn, so this return skips spawning.
				if (this.IsEmpty())
				{
					return;
				}
				this.SpawnElementUnderCursor();
			}
		}

		public string displayName;

		[HideInInspector]
		public bool isActive;

		[HideInInspector]
		public int currentItemIndex;

		[HideInInspector]
		public Commander commander;
	}
}
