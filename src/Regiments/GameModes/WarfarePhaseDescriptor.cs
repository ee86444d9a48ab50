/*
 * Serializable per-phase data: a day number, a time text, localization IDs for year, month and
 * date, and atmosphere parameter sets. WarfarePhaseList is an asset holding an ordered list of
 * these.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Atmospehrics;

namespace meldefen.Regiments.GameModes
{
	[Serializable]
	public class WarfarePhaseDescriptor
	{
		public int day;
		[Space(20)]
		public string timeString = "--:--";
		public string yearLocID = "1989";
		public string monthLocID = "June";
		public string dateLocID = "11";
		public List<AtmosphereParameters> atmos;
	}

	[CreateAssetMenu(menuName = "Gameplay/GameMode/WarfarePhaseList")]
	public class WarfarePhaseList : ScriptableObject
	{
		public List<WarfarePhaseDescriptor> phaseDescs;
	}
}
