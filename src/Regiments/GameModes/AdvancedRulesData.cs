/*
 * Holds tunable combat multipliers and rule toggles for a game mode, serialized so they can be
 * edited and saved. The inspector lets each multiplier range from 0.1 to 4, but Validate clamps
 * the six multipliers into a narrower band: 0.7 to 1.5, or 0.6 to 1.3 for speed. isWithinLimits
 * checks the same bounds, so the two methods must be kept in step.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
    [System.Serializable]
    public class AdvancedRulesData {
        [Range(0.1f, 4)] public float accuracyModifier = 1;
        [Range(0.1f, 4)] public float damageModifier = 1;
        [Range(0.1f, 4)] public float indirDamageModifier = 1;
        [Range(0.1f, 4)] public float suppressModifier = 1;
        [Range(0.1f, 4)] public float rangeModifier = 1;
        [Range(0.1f, 4)] public float speedModifer = 1;
        public bool HighLethality;
        public eEventCardMode EventCardMode;
        public bool BadLuck;
        public bool LongPhases;

        /// <summary>
        /// Collects a tag for each modifier outside its band. It returns an empty string when all
        /// are inside; otherwise accuracy 2 and speed 0.5 give "Over Limits: acc, speed, ", with
        /// the trailing separator kept.
        /// </summary>
        private string isWithinLimits() {
            string msg = "";
            bool doCheck = false;
            if (accuracyModifier < 0.7f || accuracyModifier > 1.5f) {
                doCheck = true;
                msg += "acc, ";
            }
            if (damageModifier < 0.7f || damageModifier > 1.5f) {
                doCheck = true;
                msg += "dmg, ";
            }
            if (indirDamageModifier < 0.7f || indirDamageModifier > 1.5f) {
                doCheck = true;
                msg += "indir, ";
            }
            if (suppressModifier < 0.7f || suppressModifier > 1.5f) {
                doCheck = true;
                msg += "sup, ";
            }
            if (rangeModifier < 0.7f || rangeModifier > 1.5f) {
                doCheck = true;
                msg += "range, ";
            }
            if (speedModifer < 0.6f || speedModifer > 1.3f) {
                doCheck = true;
                msg += "speed, ";
            }

            if (!doCheck) return "";
            return "Over Limits: " + msg;
        }

        /// <summary>
        /// Clamps in place, so a stored damage of 3 becomes 1.5 and a speed of 0.5 becomes 0.6; the
        /// toggle fields are not touched.
        /// </summary>
        public void Validate() {
            rangeModifier = Mathf.Clamp(rangeModifier, 0.7f, 1.5f);
            accuracyModifier = Mathf.Clamp(accuracyModifier, 0.7f, 1.5f);
            damageModifier = Mathf.Clamp(damageModifier, 0.7f, 1.5f);
            indirDamageModifier = Mathf.Clamp(indirDamageModifier, 0.7f, 1.5f);
            suppressModifier = Mathf.Clamp(suppressModifier, 0.7f, 1.5f);
            speedModifer = Mathf.Clamp(speedModifer, 0.6f, 1.3f);
        }

    }
}
