/*
 * Keeps one record per affect type and one computed value per modifier type, and folds the active
 * affects into those values. OnCustomSpawnInit must run before any other call because it fills
 * both lists and starts the recalculation coroutine. EnableAffect and DisableAffect only flip
 * records, and Update counts timed durations down each frame. Every value is rebuilt from its base
 * about once a second, so GetModifierValue can lag a change by up to a second.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using meldefen.Regiments.Commanders;

namespace meldefen.Regiments.Platoons
{
    // Manages platoon affect system, where each affect contains set of modifiers, that in turn modify plt behavior values
    // Affects are enabled (long time) by internal behaviors, like a smoke module, or "Retreat" order that enables retreat speedboost
    // Affects are enabled (timed) by external sources, like orders, that boost platoon execution speed, or boost accuracy penalty
    public class PlatoonModifiers : PlatoonBaseClass
    {
        [HideInInspector]
        public List<AffectRecord> affectRecords;
        [HideInInspector]
        public List<ModifiedValue> modifiedValues;

        public class AffectRecord
        {
            public Affect affect;
            public bool isActive;
            /// <summary>
            /// Infinity minus frame time stays infinite, so an affect enabled without a duration
            /// never expires.
            /// </summary>
            public float durationLeft = float.PositiveInfinity;

            public AffectRecord(Affect affect)
            {
                this.affect = affect;
            }
        }

        public class ModifiedValue
        {
            public eModifierType type;
            public float value;
            public float baseValue;

            public ModifiedValue(eModifierType type, float baseValue)
            {
                this.type = type;
                this.baseValue = value = baseValue;
            }
        }

        public void OnCustomSpawnInit()
        {
            affectRecords = new List<AffectRecord>();

            // Enum.GetValues returns the types in ascending order of underlying value, and this
            // sets the order in which affects are applied.
            foreach (eAffectType affType in Enum.GetValues(typeof(eAffectType)))
            {
                affectRecords.Add(new AffectRecord(AffectList.active.GetAffect(affType)));
            }

            modifiedValues = new List<ModifiedValue>();

            foreach (eModifierType modType in Enum.GetValues(typeof(eModifierType)))
            {
                // Most values start at 1, which is neutral for multiplication; FlatAccuracy and
                // CombatSuppressionRegen start at 0.
                float baseValue = 1f;

                switch (modType)
                {
                    case eModifierType.FlatAccuracy:
                        baseValue = 0f;
                        break;
                    case eModifierType.CombatSuppressionRegen:
                        baseValue = 0f;
                        break;
                }

                modifiedValues.Add(new ModifiedValue(modType, baseValue));
            }

            StartCoroutine(UpdateAffects());
        }

        public float GetModifierValue(eModifierType type)
        {
            for (int i = 0; i < modifiedValues.Count; i++)
            {
                if (modifiedValues[i].type == type) return modifiedValues[i].value;
            }

            // Reached only for a type missing from the list; after spawn init the list holds every
            // eModifierType.
            throw new Exception("No such modifier value found");
        }

        public void EnableAffect(eAffectType type, float duration = float.PositiveInfinity)
        {
            for (int i = 0; i < affectRecords.Count; i++)
            {
                if (affectRecords[i].affect.affType == type)
                {
                    affectRecords[i].isActive = true;
                    // Enabling again replaces the remaining time rather than adding to it.
                    affectRecords[i].durationLeft = duration;
                }
            }
        }

        public void DisableAffect(eAffectType type)
        {
            for (int i = 0; i < affectRecords.Count; i++)
            {
                if (affectRecords[i].affect.affType == type)
                    affectRecords[i].isActive = false;
            }
        }

        public bool IsAffectActive(eAffectType type)
        {
            for (int i = 0; i < affectRecords.Count; i++)
            {
                if (affectRecords[i].affect.affType == type && affectRecords[i].isActive)
                    return true;
            }

            return false;
        }

        private void Update()
        {
            for (int i = 0; i < affectRecords.Count; i++)
            {
                // Inactive records keep counting down too. Example: an affect enabled for 5
                // seconds reaches 0 after 5 seconds of frames, stays clamped at 0 and is switched
                // off.
                affectRecords[i].durationLeft -= Time.deltaTime;
                affectRecords[i].durationLeft = Mathf.Max(affectRecords[i].durationLeft, 0f);

                if (affectRecords[i].durationLeft == 0f)
                    affectRecords[i].isActive = false;
            }
        }

        private IEnumerator UpdateAffects()
        {
            // About one second, varied by up to 0.1 seconds, so each platoon recalculates on its
            // own schedule.
            var wfs = new WaitForSeconds(1f + UnityEngine.Random.Range(-0.1f, 0.1f));

            while (true)
            {
                for (int i = 0; i < modifiedValues.Count; i++)
                {
                    RecalculateModifier(modifiedValues[i]);
                }

                yield return wfs;
            }
        }

        private void RecalculateModifier(ModifiedValue modValue)
        {
            float value = modValue.baseValue;

            eModifierType type = modValue.type;

            for (int i = 0; i < affectRecords.Count; i++)
            {
                Affect affect = affectRecords[i].affect;

                // Modifiers apply in record order, so the result of mixed operations depends on
                // it. Example: base 1 with Multiply 0.8 then Add 0.1 gives 0.9, while the reverse
                // order gives 0.88.
                if (affectRecords[i].isActive && affect.ModifierExists(type))
                {
                    Modifier mod = affect.GetModifier(type);
                    value = AdjustValueByModifier(value, mod);
                }
            }

            modValue.value = value;
        }

        private float AdjustValueByModifier(float value, Modifier modifier)
        {
            switch (modifier.op)
            {
                // OverrideMin caps the value at the modifier's value, and OverrideMax raises it to
                // at least that value; other operations leave it unchanged.
                case eModifierOperation.OverrideMin:
                    value = Mathf.Min(value, modifier.value);
                    break;

                case eModifierOperation.OverrideMax:
                    value = Mathf.Max(value, modifier.value);
                    break;

                case eModifierOperation.Multiply:
                    value *= modifier.value;
                    break;

                case eModifierOperation.Add:
                    value += modifier.value;
                    break;
            }

            return value;
        }
    }
}
