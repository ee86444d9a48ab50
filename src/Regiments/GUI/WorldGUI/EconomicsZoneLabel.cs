/*
 * Shows a zone's per-phase DP, TP and SP gains in a layout that appears only while the Shift
 * modifier is held, with a hint shown the rest of the time. Setup fills the numbers and hides
 * empty rows. Update runs a two-state machine, so each fade is triggered only once per press or
 * release.
 */
using meldefen.Fadeables;
using meldefen.Regiments.Zones;
using TMPro;
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class EconomicsZoneLabel : ZoneLabelBase
    {
        [SerializeField]
        protected IndependentFadeableCanvasGroup ifcgLayout;
        [SerializeField]
        protected IndependentFadeableCanvasGroup ifcgHint;

        [SerializeField]
        protected GameObject dpPointsGO;
        [SerializeField]
        protected TextMeshProUGUI dpPoints;

        [SerializeField]
        protected GameObject tpPointsGO;
        [SerializeField]
        protected TextMeshProUGUI tpPoints;

        [SerializeField]
        protected GameObject spPointsGO;
        [SerializeField]
        protected TextMeshProUGUI spPoints;

        /// <summary>
        /// Tracks which panel is shown, so Update reacts only to changes in the key state.
        /// </summary>
        enum eState { Hide, Show }
        eState state;

        EconomicsZone ecoZone;


        public void Setup(EconomicsZone ecoZone)
        {
            this.ecoZone = ecoZone;

            var ecoData = ecoZone.ezd;

            // Values are rounded to whole numbers. For example, a gain of 2.6 shows as "+3".
            dpPoints.text = string.Format("+{0}", Mathf.RoundToInt(ecoData.DPGainPerPhase));
            tpPoints.text = string.Format("+{0}", Mathf.RoundToInt(ecoData.TPGainPerPhase));
            spPoints.text = string.Format("+{0}", Mathf.RoundToInt(ecoData.SPGainPerPhase));

            // A row is hidden when its gain is zero or negative. Setup never re-activates a row.
            if(ecoData.DPGainPerPhase <= 0f)
            {
                dpPointsGO.SetActive(false);
            }
            if (ecoData.TPGainPerPhase <= 0f)
            {
                tpPointsGO.SetActive(false);
            }
            if (ecoData.SPGainPerPhase <= 0f)
            {
                spPointsGO.SetActive(false);
            }

            // Starts in the hint-only state, matching the fade-in just below.
            state = eState.Hide;
            ifcgHint.FadeIn(0.15f);
        }

        void Update()
        {
           
            switch(state)
            {
                case eState.Hide:

                    // Pressing Shift swaps the hint for the layout. Holding it keeps state at Show
                    // without re-fading.
                    if (SettingsManager.active.controlsSettings.Keys_ShiftMod.IsHeld())
                    {
                        ifcgLayout.FadeIn(0.15f);
                        ifcgHint.FadeOut(0.15f);
                        state = eState.Show;
                    }
                    break;
                case eState.Show:

                    if (!SettingsManager.active.controlsSettings.Keys_ShiftMod.IsHeld())
                    {
                        ifcgLayout.FadeOut(0.15f);
                        ifcgHint.FadeIn(0.15f);
                        state = eState.Hide;
                    }
                    break;

            }



        }

    }
}
