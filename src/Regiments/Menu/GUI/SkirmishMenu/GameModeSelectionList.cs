/*
 * Single-instance list of game mode records set in the inspector. Its order gives the dropdown
 * indices used by GameModeSelectionPanel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
	using GameModes;

	public class GameModeSelectionList : MonoBehaviour
	{
		private static SingletonAccessor<GameModeSelectionList> ia = new SingletonAccessor<GameModeSelectionList>();
		public static GameModeSelectionList active => ia.instance;

		[Serializable]
		public class GMRecord
		{
			public GameModeParametersBase gameMode;
		}

		public List<GMRecord> gmRecords;
	}
}
