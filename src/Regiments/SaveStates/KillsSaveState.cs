/*
 * Copies the blue and red loss totals from the active KillReporter on save and adds them onto that
 * reporter's current totals on load.
 */
using meldefen.Regiments.PostBattleReports;
using System;
using UnityEngine;

namespace meldefen.Regiments.SaveStates
{
	[Serializable]
	public class KillsSaveState : SaveStateBase
	{
		public TotalLosses blueLosses;
		public TotalLosses redLosses;

		public KillsSaveState() 
		{
			blueLosses = new TotalLosses();
			redLosses = new TotalLosses();
		}

		public void Save()
		{
			if (KillReporter.active == null)
			{
				// Save requires a reporter and throws without one instead of storing empty totals.
				throw new UnityException("No KillReporter present");
			}
			blueLosses = KillReporter.active.blueLosses;
			redLosses = KillReporter.active.redLosses;
		}

		public void Load()
		{
			KillReporter.active.blueLosses += blueLosses;
			KillReporter.active.redLosses += redLosses;
		}
	}
}
