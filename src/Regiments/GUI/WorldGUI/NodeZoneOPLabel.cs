/*
 * Shows a phase OP zone's point value above it, refreshed about once a second. While the zone is
 * Active, the label shows "+gain" for Hold zones and the remaining pool otherwise. While it is
 * inactive, the canvas is hidden.
 */
using meldefen.Regiments.Zones;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class NodeZoneOPLabel : ZoneLabelBase
    {

        protected PhaseOPZone opZone;

        [SerializeField]
        protected TextMeshProUGUI pointValue;

        [SerializeField]
        protected GameObject labelGO;

        void Awake()
        {
            // The label stays hidden until the first coroutine tick finds the zone Active.
            canvas.enabled = false;
        }

        public void Setup(PhaseOPZone opZone)
        {
            this.opZone = opZone;

            // Each call to Setup starts a new refresh loop.
            StartCoroutine(UpdateCoroutine());
        }

        IEnumerator UpdateCoroutine()
        {
            // The interval is picked once, between 0.9 s and 1.1 s of real time, so separate
            // labels tick at different moments. Real time keeps the loop running while the game is
            // paused.
            WaitForSecondsRealtime wfs = new WaitForSecondsRealtime(1f + UnityEngine.Random.Range(-0.1f, 0.1f));

            while (true)
            {
                if(opZone.state == PhaseOPZone.eState.Active)
                {
                    canvas.enabled = true;

                    // Hold zones show the gain per phase, for example "+5". Other gain types show
                    // the pool as a bare number.
                    if (opZone.opData.gainType == PhaseOPZoneData.eGainType.Hold)
                    {
                        pointValue.text = "+" + opZone.opData.OPGainPerPhase.ToString();
                    }
                    else
                    {
                        pointValue.text = opZone.opData.OPPool.ToString();
                    }

                }
                else
                {
                    canvas.enabled = false;
                }

                yield return wfs;
            }

        }

    }
}
