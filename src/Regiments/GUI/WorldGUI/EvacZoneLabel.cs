/*
 * Labels an evacuation zone with its localized name and the remaining points. The points are
 * refreshed every 0.1 s of game time by a coroutine that runs while the label is enabled. Update
 * copies EvacZoneColorBySide.mainColor onto the text and icon every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Zones;
using TMPro;
using UnityEngine.UI;
using meldefen.Localization;
using System.Collections;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class EvacZoneLabel:ZoneLabelBase
    {
        [SerializeField]
        private TextMeshProUGUI label;
        [SerializeField]
        private TextMeshProUGUI vpValue;
        [SerializeField]
        private L10NTextReplacer locTR;

        [SerializeField]
        private Image iconImg;

        private EvacZone evacZone;
        private EvacZoneColorBySide evacColor;


        /// <summary>
        /// Must be given a non-null evacColor, because Update reads it without a check.
        /// </summary>
        public void Setup(EvacZone evacZone, EvacZoneColorBySide evacColor)
        {
            this.evacZone = evacZone;
            this.evacColor = evacColor;

            locTR.SetID(evacZone.core.locIDs);//set name text

            Subscribe(evacZone.core);
        }

        void OnEnable()
        {
            // The coroutine is restarted on every enable and stopped on disable, so only one runs
            // at a time.
            StartCoroutine(UpdateText());
        }

        void OnDisable()
        {
            StopAllCoroutines();    
        }

        IEnumerator UpdateText()
        {
            // Uses a scaled-time wait, so refreshes slow down or stop with Time.timeScale.
            var wfs = new WaitForSeconds(0.1f);

            while (true)
            {
                // OnEnable can run before Setup, so the loop waits until a zone is assigned.
                if (evacZone != null)
                {
                    // Rounds up. For example, 3.2 points remaining shows as "4".
                    vpValue.text = Mathf.CeilToInt(evacZone.pointsRemaining).ToString();
                }
                yield return wfs;
            }
        }

        void Update()
        {
            label.color = evacColor.mainColor;
            vpValue.color = evacColor.mainColor;
            iconImg.color = evacColor.mainColor;
        }
    }
}
