/*
 * Shows details of a single platoon, either the one selected platoon or the refOnlySelection
 * platoon when there is no single selection. After scene setup, while enabled, it refreshes every
 * quarter second of real time. Each refresh writes the header, type, counts, health, morale,
 * trench progress, reload, ammo, the mechanized squad breakdown and active modifiers into its
 * fields. Clicking the panel button centers the camera on the same platoon the stats come from.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.Dismounts;
using meldefen.Regiments.GUI.Tooltips;
using meldefen.Regiments.Platoons;
using MoreLinq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldefen.Localization;
using meldefen.Regiments.Cameras;
using meldefen.Regiments.Dismounts.Rigging;

namespace meldefen.Regiments.GUI
{
    public class PlatoonStatusPanel : SceneBehaviour
    {
        public PlatoonTooltipCaller tooltipCaller;

        public Button panelButton;
        public Image allegLine;
        public Image icon;
        public Image xpIcon;

        public TextMeshProUGUI headerText;
        public TextMeshProUGUI typeName;
        public TextMeshProUGUI typeDesc;

        [Space(10)]
        public TextMeshProUGUI vehCount;
        public TextMeshProUGUI hpValue;
        public TextMeshProUGUI ammoValue;
        public TextMeshProUGUI moraleValue;
        public PlatoonStatusPanelReload reloadValue;
        public L10NTextReplacer trenchLabel;
        public TextMeshProUGUI trenchValue;

        [Space(10)]
        public Transform squadLayout;
        public TextMeshProUGUI boidCount;
        public TextMeshProUGUI squadHeader;
        public TextMeshProUGUI squadList;
        public TextMeshProUGUI boidSurvMod;

        [Space(10)]
        public TextMeshProUGUI affectList;

        public TextMeshProUGUI atkMod;
        public TextMeshProUGUI defMod;
        public TextMeshProUGUI spdMod;
        public TextMeshProUGUI moraleMod;

        public Color normalAffectColor;
        public Color negativeAffectColor;


        /// <summary>
        /// Reused buffer of living boids, allocated in OnEnable and then cleared and refilled by
        /// UpdateSquad on every refresh.
        /// </summary>
        List<BoidCore> boids;

        Commanders.PlayerCommander player=>GameQueries.activePlayer;

        private void OnEnable()
        {
            // Until setup is done, nothing is subscribed or started; the panel begins refreshing
            // only on an enable that comes after setup.
            if(!_isSetUpDone)
            {
                return;
            }

            boids = new List<BoidCore>(60);
            squadList.text = "";
            // The first update runs immediately, so the fields are filled before the coroutine's
            // first wait.
            UpdateStats();
            panelButton.onClick.AddListener(PanelClickedHandler);
            StartCoroutine(StatsUpdate());
        }

        System.Collections.IEnumerator StatsUpdate()
        {
            // One WaitForSecondsRealtime is reused for every iteration, and because it uses real
            // time the 0.25 s refresh keeps going even when the game's time scale is changed or
            // zero.
            var wfs = new WaitForSecondsRealtime(0.25f);
            while(true)
            {
                UpdateStats();
                yield return wfs;
            }
        }

        void PanelClickedHandler()
        {
            // Uses the same priority as UpdateStats, a single selection before refOnlySelection,
            // so the camera centers on the platoon whose stats are shown.
            if(player.selection.Count == 1)
            {
                RegimentsCameraController.active.CenterCameraOnPos(player.selection.list[0].GetPosition());
            }
            else if(player.refOnlySelection.isNotNull())
            {
                RegimentsCameraController.active.CenterCameraOnPos(player.refOnlySelection.GetPosition());
            }
        }

        void UpdateStats()
        {
            // With two or more selected platoons and no refOnlySelection, neither branch runs and
            // the fields keep their last values.
            if (player.selection.Count == 1)
            {
                UpdatePlatoon(player.selection.list[0]);
            }
            else if (player.refOnlySelection.isNotNull())
            {
                UpdatePlatoon(player.refOnlySelection);
            }
        }

        void UpdatePlatoon(PlatoonCore platoon)
        {
            allegLine.color = platoon.commander.color;

            icon.sprite = PlatoonIcons.active.GetByType(platoon.parameters.displayType);

            tooltipCaller.SetPltData(platoon.parameters, platoon.stack, null);

            var level = platoon.experience.XPLevel;
            xpIcon.sprite = PlatoonIcons.active.GetXPSprite(level);
            xpIcon.color = PlatoonIcons.active.GetXPColor(level);

            headerText.text = platoon.parameters.displayName;
            // Companies use fixed company type and description strings; other platoons take both
            // IDs from their description.
            typeName.text = platoon.parameters.isCompany ? LocalizationManager.GetString("LS_Company") : LocalizationManager.GetString(platoon.parameters.description.typeLocID);
            typeDesc.text = LocalizationManager.GetString(platoon.parameters.isCompany ? "LS_ClassDesc_Company" : platoon.parameters.description.typeDescLocID);

            vehCount.text = platoon.unitCount.ToString() + " / " + platoon.maxUnitCount.ToString();

            // The "0 %" format multiplies by 100, so a relativeHP of 0.734 shows as "73 %".
            hpValue.text = platoon.health.relativeHP.ToString("0 %");
            moraleValue.text = platoon.suppression.relativeSuppression.ToString("0 %");
            
            // Trench progress is shown only for entrenching platoons that are not helicopters.
            // Each state's label names the state being worked toward, and Prepared shows a fixed
            // 100 %.
            if (!platoon.parameters.isHelicopter && platoon.trench.isEntrenching)
            {
                switch (platoon.trench.state)
                {
                    case eTrenchState.None:
                        trenchLabel.SetID("LS_FloatingMessage_HastyDef");
                        trenchValue.text = platoon.trench.relativeTimeToNextState.ToString("0 %");
                        break;

                    case eTrenchState.Hasty:
                        trenchLabel.SetID("LS_FloatingMessage_PreparedDef");
                        trenchValue.text = platoon.trench.relativeTimeToNextState.ToString("0 %");
                        break;

                    case eTrenchState.Prepared:
                        trenchLabel.SetID("LS_FloatingMessage_PreparedDef");
                        trenchValue.text = "100 %";
                        break;
                }
            }
            else
            {
                // For platoons that are not entrenching, or are helicopters, the label gets an
                // empty ID and the value is blanked.
                trenchLabel.SetID("");
                trenchValue.text = "";
            }

            
            if (platoon.parameters.isHeavyArtillery)
            {
                reloadValue.UpdateReload(platoon);
            }
            else
            {
                reloadValue.Hide();
            }

            // Ammo is clamped to 0..1 first, so a value of 1.2 still shows "100 %".
            ammoValue.text = Mathf.Clamp(platoon.ammo.ammo01,0f,1f).ToString("0 %");


            UpdateSquad(platoon);
            UpdateAffects(platoon);
        }

        void UpdateSquad(PlatoonCore platoon)
        {
            // The squad section is shown only for mechanized platoons; others hide it and skip the
            // rest of the method.
            if(!platoon.parameters.isMechanized)
            {
                squadLayout.gameObject.SetActive(false);
                return;
            }
            squadLayout.gameObject.SetActive(true);

            UnitSquadRig squadRig = platoon.parameters.squadRig;
            squadHeader.text = platoon.parameters.infDisplayName;
            boidCount.text = platoon.dismounts.aliveBoidCount.ToString()+ " / "+platoon.dismounts.totalBoidCount.ToString();

            // The buffer and the text are reset on each refresh, so the list is rebuilt rather
            // than appended to.
            boids.Clear();
            squadList.text = "";

            var squads = platoon.dismounts.dismSquads.squads;
            for (int i = 0; i < squads.Count; i++)
            {
                var squad = squads[i];
                boids.AddRange(squad.boids.Where(b => b.state != BoidCore.eBoidState.Dead));
            }

            // Counts living boids per parameters object; for example, four boids sharing one
            // parameters entry and two sharing another give two entries, 4 and 2.
            var boidTypeCounts = boids.CountBy(b => b.parameters);
            // Multiplying a Color scales all four channels, giving 0.9 gray at 0.9 alpha for the
            // weapon lines.
            Color highlightColor = Color.white * 0.9f;

            foreach (var item in boidTypeCounts)
            {
                var p = item.Key;

                // Types not flagged as important are left out of the list, but they still count in
                // the alive/total figure written above.
                if (!p.isImportantForInfo)
                    continue;

                string locString = LocalizationManager.GetString(p.locID);
                squadList.text += item.Value.ToString() + " x " + locString + "\n";

                // One indented weapon line is appended for each entry in the type's weapons list,
                // each holding GetWeaponString's result.
                for (int i = 0; i < p.weapons.Count; i++)
                {
                    squadList.text += "   "+p.GetWeaponString().TagColor(highlightColor)+"\n";
                }
            }

            boidSurvMod.text = squadRig.damageResistance.ToString("0%");
        }
        void UpdateAffects(PlatoonCore platoon)
        {
            affectList.text = ParseAffects(platoon);

            // Modifier values are scaled by 100 without a percent format, so 1.15 shows as "115%".
            float val = platoon.modifiers.GetModifierValue(eModifierType.MultAccuracy);
            atkMod.text = (val * 100f).ToString("0") + "%";

            val = platoon.modifiers.GetModifierValue(eModifierType.CoverDefense);
            defMod.text = (val * 100f).ToString("0") + "%";

            val = platoon.modifiers.GetModifierValue(eModifierType.Speed);
            spdMod.text = (val * 100f).ToString("0") + "%";

            val = platoon.modifiers.GetModifierValue(eModifierType.SuppressionResistance);
            moraleMod.text = (val * 100f).ToString("0") + "%";
        }

        string ParseAffects(PlatoonCore plt)
        {
            // Only active records with a non-empty localization ID are listed, each as " * name"
            // on its own line and colored by whether the affect is negative; with none, the result
            // is an empty string.
            string affectString = "";
            for (int i = 0; i < plt.modifiers.affectRecords.Count; i++)
            {
                var record = plt.modifiers.affectRecords[i];

                if (record.isActive)
                {
                    if (!string.IsNullOrEmpty(record.affect.locID))
                    {
                        string locString = LocalizationManager.GetString(record.affect.locID);
                        locString = locString.TagColor(record.affect.isNegative ? negativeAffectColor : normalAffectColor);
                        affectString += " * " + locString + "\n";
                    }
                }
            }
            return affectString;
        }
    }
}
