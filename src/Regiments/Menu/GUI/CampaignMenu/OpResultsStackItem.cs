/*
 * Fills one post-operation row for a single platoon. The row shows its name block, losses, total
 * kills, veterancy and one sub-row per kind of victim. Init reads the platoon definition from the
 * task force by stackID and the running totals from the stack's save. It sorts that save's kill
 * list in place, then creates one victim item per record, resolving each record's GUID to a
 * PlatoonParameters.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments.GUI.PlayerGUI.PostBattleStats;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class OpResultsStackItem : MonoBehaviour
    {

        public KillItem killer;
        public TextMeshProUGUI lossesCount;
        public TextMeshProUGUI killsCount;
        public Image killBand;
        public Image veterancyIcon;

        public GameObject victimPrefab;
        public Transform victimLayout;

        private void Awake()
        {   victimLayout.ClearChildren();   }

        public void Init(WarfareSaveSlotRecord slotRecord, TaskForceParameters tfParams, StackSaveState stackSave, int stackID)
        {
            // Coalition colours apply only when the setting is on and the coalition is not NATO;
            // otherwise the Blue colour is used.
            Color killerColor = WPUtils.SideToColor(SettingsManager.active.gameSettings.UseCoalitionColors && slotRecord.finalSave.playerSave.coalition != eCoalitions.NATO ? eSides.Red : eSides.Blue);
            Color victimColor = Color.white;

            // The band reuses the killer colour at 30% alpha.
            killBand.color = killerColor._SwitchAlpha(0.3f);

            string cmdrName = slotRecord.campDesc.playerCmdrSetup.forceSetup.mainBody.displayName;
            PlatoonParameters parameters = tfParams.pltArticles[stackID].platoonParameters;

            killer.SetItem(killerColor, MakeNameString(cmdrName, stackSave.callsign, parameters.displayName), PlatoonIcons.active.GetByType(parameters.displayType));
            lossesCount.text = stackSave.totalLosses.ToString();
            // Total kills are the sum of all record counts. For example, records of 2 and 3 give
            // 5.
            killsCount.text = stackSave.killRecords.Sum(r => r.count).ToString();
            veterancyIcon.sprite = PlatoonIcons.active.GetXPSprite(stackSave.xpLevel);
            veterancyIcon.color = PlatoonIcons.active.GetXPColor(stackSave.xpLevel);

            // Sorting changes the stack save's own list, not a copy. Records end in ascending
            // order of count, so the victim with the fewest kills is listed first.
            stackSave.killRecords.Sort(CompareKillRecords);

            for (int index = 0; index < stackSave.killRecords.Count; index++)
            {
                StackKillRecord killRecord = stackSave.killRecords[index];

                KillHiScoreVictimItem victim = Instantiate(victimPrefab, victimLayout).GetComponent<KillHiScoreVictimItem>();

                PlatoonParameters victimParameters = GUIDManager.GuidToSO<PlatoonParameters>(killRecord.pltParamGUID);
                // Mechanized victims add their infantry name after " - ", giving a label like "X -
                // Y".
                string victimLabel = victimParameters.displayName + (victimParameters.isMechanized ? " - " + victimParameters.infDisplayName : "");
                victim.SetItem(victimColor, victimLabel, killRecord.count, PlatoonIcons.active.GetByType(victimParameters.displayType));
            }

        }

        /// <summary>
        /// Produces three lines: the platoon name, then the callsign and commander name at 80% of
        /// the killer text size. At font size 30 the tag is &lt;size=24&gt;. An empty callsign
        /// leaves its line blank instead of showing empty brackets.
        /// </summary>
        private string MakeNameString(string cmdrName, string callsign, string displayName)
        {
            float callsignSize = killer.text.fontSize * 0.8f;
            callsign = callsign.Length == 0 ? "" : callsign.Parentheses();

            return displayName + "\n" + $"<size={callsignSize}>{callsign}\n" + cmdrName + "</size>";
        }

        /// <summary>
        /// Returns a positive value when record1 has more kills, so records sort from fewest to
        /// most. A null record2 returns 1, placing the null entry earlier.
        /// </summary>
        private int CompareKillRecords(StackKillRecord record1, StackKillRecord record2)
        {
            if (record2 == null)
                return 1;

            return record1.count - record2.count;
        }

    }
}
