/*
 * Tunable economy data. IncomeModifiers holds per-commander multipliers for starting points,
 * income and refit. IncomeParameters is an asset with DP, TP, SP and EP limits, block and recoup
 * values and task force availability delays. Its getters multiply curve values by base rates and
 * the global income override, and DeploymentPointsController reads them each second. The private
 * string methods turn these settings into readable totals.
 */
using meldefen.Regiments.Platoons;
using Sirenix.OdinInspector;
using System;
using UnityEngine;

namespace meldefen.Regiments.Commanders {
    [Serializable]
    public class IncomeModifiers {
        //DP
        [Range(0.1f, 2f)]
        public float dpStartMod = 1f;
        [Range(0.1f, 2f)]
        public float dpIncomeMod = 1f;
        [Range(0.1f, 2f)]
        public float refitMod = 1f;
        public eTFGainMode taskForceMode = eTFGainMode.Standard;

        public enum eTFGainMode {
            Slower,
            Standard,
            Faster,
            Immediate,
        }

        /// <summary>
        /// refitMod and taskForceMode keep their field initialisers, so a default instance is
        /// neutral: all three multipliers at 1 and Standard gain.
        /// </summary>
        public IncomeModifiers() {
            dpStartMod = 1f;
            dpIncomeMod = 1f;
        }

        public IncomeModifiers(float startingPointsMod, float incomeMod, float refitMod, eTFGainMode taskForceMode) {
            this.dpStartMod = startingPointsMod;
            this.dpIncomeMod = incomeMod;
            this.refitMod = refitMod;
            this.taskForceMode = taskForceMode;
        }
    }

    [CreateAssetMenu(menuName = "Gameplay/Income Parameters")]
    public class IncomeParameters : ScriptableObject {
        //DP
        [Header("DP Income")]
        [Range(0, 6000)]
        public int maxDPs = 1000;
        [Range(0, 6000)]
        public int startingDP;                     // starting DP value
        public float baseDPIncome = 8f;      // per 10s
        public AnimationCurve DPincomeCurve;        // DP income graph 
        public float playerCountAttenuation = 0.7f; // number of players > 1  modifier for DP income
        public bool useTimeAttenuation;
        public float timeAttenuation = 20f;
        public float timeAttenuationMult = 1f;

        [Header("Block times are only for DPs, not stacks themselves!")]
        public float retreatBlockTime = 15f;
        public float retreatRecoupRate = 5f; // per 10s
        [Space(3)]
        public float lossBlockTime = 35f;
        public float baseLossRecoupRate = 1.5f; // per 10s, should be multiplied lower in config
        public AnimationCurve lossRecoupRateCurve;  // DP regen on loss graph 

        [Space(15)]
        [Header("TP Income")]
        [Range(0, 1)]
        public float XPtoTP_Ratio = 0.25f;          // how much XP of the stack would converted into TP on destruction
        public int startingTP;                      // starting TP value
        [Range(0, 10)]
        public float TPGainPerSecond = 0.1f;        // TP gain rate
        public int maxTP = 100;                     // max TP

        [Space(15)]
        [Header("SP Income")]
        public int startingSP = 300;
        public float SPGainPerSecond = 1f;
        public int maxSP = 2000;

        [Space(15)]
        [Header("EPs")]
        public int maxEP = 100;

        [Space(15)]
        [Header("TF Availability - 3 delays max for Ops")]
        public float[] availabilityDelays = { 60 * 4, 60 * 5, 60 * 6 };

        string GetTotalDelay() {
            float totalS = 0;
            for (int i = 0; i < availabilityDelays.Length; i++) {
                totalS += availabilityDelays[i];
            }
            // Sums the delays in seconds and shows minutes: the defaults 240 + 300 + 360 give
            // "Total Delay: 15 min".
            return "Total Delay: " + (totalS / 60).ToString("0 min");
        }

        public float GetIncome(float gameT) {
            // Income per 10 seconds: curve value at gameT times baseDPIncome times the global
            // override. A curve value of 1, the default base and an override of 1 give 8.
            return DPincomeCurve.Evaluate(gameT) * baseDPIncome * GLOBALOVERRIDES.INCOME_DP_MOD;
        }

        public float GetRetreatRecoupRate() {
            return this.retreatRecoupRate * GLOBALOVERRIDES.INCOME_DP_MOD;
        }

        /// <summary>
        /// Same form as GetIncome, using the loss recoup curve and baseLossRecoupRate; retreats use
        /// the flat retreatRecoupRate instead.
        /// </summary>
        public float GetLossRecoupRate(float gameT) {
            return this.lossRecoupRateCurve.Evaluate(gameT) * baseLossRecoupRate * GLOBALOVERRIDES.INCOME_DP_MOD;
        }

        string GetTotalPointsAt20() {
            return GetTotalPointsAtTime(20);
        }

        string GetTotalPointsAt40() {
            return GetTotalPointsAtTime(40);
        }

        string GetTotalPointsAt60() {
            return GetTotalPointsAtTime(60);
        }

        /// <summary>
        /// Estimates points after time minutes by stepping once per second from startingDP and
        /// adding a tenth of the income each step, since income is per 10 seconds. Time attenuation
        /// uses the DeploymentPointsController formula with time as the limit.
        /// </summary>
        string GetTotalPointsAtTime(int time) {
            float points = startingDP;

            int seconds = time * 60;
            for (int t = 0; t < seconds; t++) {
                float income = GetIncome((float)t / time * 60f);
                if (this.useTimeAttenuation) {
                    var mult = DeploymentPointsController.GetTimeAttenuation(this.timeAttenuation, time, this.timeAttenuationMult);
                    income *= mult;
                }
                points += (income / 1) / 10;
            }

            return "Points in " + time.ToString() + " minutes: " + points.ToString("0");
        }

    }
}
