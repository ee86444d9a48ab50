/*
 * On a left click, calls the selected tac aid at the cursor's terrain point through the tac-aid
 * factory of the commander held by the base class; nothing happens when the cursor is outside the
 * play field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.TacAids;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
	public class SpawnTacAidUserAction : SpawnUserAction
	{
		public override List<UnityEngine.Object> spawnObjects
		{
			get
			{
				// Builds a new list on every read, so editing the returned list does not change
				// tacAids.
				return this.tacAids.Cast<UnityEngine.Object>().ToList<UnityEngine.Object>();
			}
		}

		protected override bool IsEmpty()
		{
			return this.tacAids == null || this.tacAids.Count == 0;
		}

		protected override void SpawnElementUnderCursor()
		{
			if (!CursorData.active.isInPlayField)
			{
				return;
			}
			TacAidParametersBase tacAidParameters = this.tacAids[base.currentItemIndex];
			base.commander.tacAidFactory.CallTacAidAtPoint(tacAidParameters, CursorData.active.terrainPosition, false);
		}

		public List<TacAidParametersBase> tacAids;
	}
}
