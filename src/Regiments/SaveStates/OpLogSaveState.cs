/*
 * Holds the active OpLogManager's three log lists; Save assigns the list objects themselves rather
 * than copies, so later additions to them also show up here.
 */
using meldefen.Regiments.GameModes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.SaveStates
{
	[Serializable]
	public class OpLogSaveState : SaveStateBase
	{
		public List<PhaseReportOpLog> phaseRepLogs;
		public List<GeneralOpLog> genLogs;
		public List<CurrencyOpLog> nodeLogs;

		public OpLogSaveState()
		{
			phaseRepLogs = new List<PhaseReportOpLog>();
			genLogs = new List<GeneralOpLog>();
			nodeLogs = new List<CurrencyOpLog>();
		}

		public void Save()
		{
			phaseRepLogs = OpLogManager.active.phaseRepLogs;
			genLogs = OpLogManager.active.genLogs;
			nodeLogs = OpLogManager.active.nodeLogs;
		}
	}
}
