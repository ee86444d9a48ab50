/*
 * Shows the player's operation points from the phase save given to Init, re-read every frame so
 * spending shows immediately. It shows "---" until Init receives a save.
 */
using meldefen.Regiments.SaveStates;
using TMPro;
using UnityEngine;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
	public class RegManangerOPCounter : MonoBehaviour
	{
		private PhaseSaveState phaseSave;
		public TextMeshProUGUI counter;

		public void Init(PhaseSaveState phaseSave)
		{
			this.phaseSave = phaseSave;
		}

		private void Update()
        {
			counter.text = phaseSave == null ? "---" : $"{phaseSave.playerSave.OPs}";
		}
	}
}
