/*
 * Builds one Affect for each eAffectType value when the scene starts, and hands them out by type.
 * Each Affect is made from a string key, the type and a list of Modifier entries. Awake walks the
 * enum, calls MakeAffect for each value and stores the results in preMadeAffects. GetAffect later
 * scans that list, so it depends on Awake having run first. Other code reaches the component
 * through the static active property. MakeAffect throws on any value it has no case for, so adding
 * an eAffectType value without a matching case makes Awake throw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments
{
    public class AffectList : MonoBehaviour
    {
        //singleton
        private static SceneSingletonAccessor<AffectList> ia = new SceneSingletonAccessor<AffectList>();
        public static AffectList active => ia.instance;

        /// <summary>
        /// Holds one entry per value returned by Enum.GetValues, in that order. It stays null until
        /// Awake runs, and nothing in this class adds or removes entries after that.
        /// </summary>
        private List<Affect> preMadeAffects;

        private void Awake()
        {
            // Created here rather than at the declaration, so the table exists only once Unity has
            // called Awake on this component; GetAffect called earlier fails on the null list.
            preMadeAffects = new List<Affect>();

            // Enum.GetValues yields every defined eAffectType value, so each one passes through
            // MakeAffect. A value without a case reaches the default branch, and that exception
            // ends Awake with the list only partly filled.
            foreach (eAffectType value in Enum.GetValues(typeof(eAffectType)))
            {
                preMadeAffects.Add(MakeAffect(value));
            }
        }

        /// <summary>
        /// Returns the entry stored at Awake for the given type instead of constructing a new one,
        /// so repeated calls with the same type return the same stored element.
        /// </summary>
        public Affect GetAffect(eAffectType type)
        {
            // Linear scan, so the cost grows with the number of affect types; the first entry
            // whose affType matches is returned.
            for (int i = 0; i < preMadeAffects.Count; i++)
            {
                if (preMadeAffects[i].affType == type)
                {
                    return preMadeAffects[i];
                }
            }

            // Reached when no stored entry matches. This happens for an int cast to eAffectType
            // that is not a defined value, or when Awake stopped early on an exception.
            throw new Exception("Premade affect not found. Affect type: " + type.ToString());
        }

        /// <summary>
        /// Builds the Affect for one type: each case fills modifierList and returns a new Affect
        /// from a string key, the type and that list. Cases use two Modifier constructor shapes.
        /// One takes a type and a value and leaves the operation to Modifier's own default. The
        /// other names the operation explicitly (Add, Multiply or OverrideMin).
        /// </summary>
        private Affect MakeAffect(eAffectType type)
        {
            // A new list on every call, so no two Affects share a modifier list. Cases that add
            // nothing, such as the mode and night-time entries, return an Affect with an empty
            // list.
            List<Modifier> modifierList = new List<Modifier>();
            switch (type)
            {
                case eAffectType.Affect_Immobilization:
                    // OverrideMin with 0 on Speed; the Slow, Pinned, dismounted and
                    // difficult-terrain cases use the same operation with values from 0.25 to 0.8.
                    modifierList.Add(new Modifier(eModifierType.Speed, eModifierOperation.OverrideMin, 0f));
                    return new Affect("LS_Affect_Immobilization", type, modifierList);
                // Suppression and Panic use the two-argument form on the same two stats, with
                // stronger values for Panic: ReloadTime 1.15 against 1.75, and MultAccuracy 0.75
                // against 0.33.
                case eAffectType.Affect_Suppression:
                    modifierList.Add(new Modifier(eModifierType.ReloadTime, 1.15f));
                    modifierList.Add(new Modifier(eModifierType.MultAccuracy, 0.75f));
                    return new Affect("LS_Affect_Suppression", type, modifierList);
                case eAffectType.Affect_Panic:
                    modifierList.Add(new Modifier(eModifierType.ReloadTime, 1.75f));
                    modifierList.Add(new Modifier(eModifierType.MultAccuracy, 0.33f));
                    return new Affect("LS_Affect_Panic", type, modifierList);
                // Green is the only experience tier that subtracts: MultAccuracy -0.2,
                // SuppressionResistance -0.33 and both damage resistances -0.1. It adds to
                // artillery aim and reload time, and has no ReloadTime or FlatAccuracy entry.
                case eAffectType.Affect_ExpLevel_Green:
                    modifierList.Add(new Modifier(eModifierType.MultAccuracy, eModifierOperation.Add, -0.2f));
                    modifierList.Add(new Modifier(eModifierType.SuppressionResistance, eModifierOperation.Add, -0.33f));
                    modifierList.Add(new Modifier(eModifierType.VehDirDmgRes, eModifierOperation.Add, -0.1f));
                    modifierList.Add(new Modifier(eModifierType.BoidDmgRes, eModifierOperation.Add, -0.1f));
                    modifierList.Add(new Modifier(eModifierType.ArtyAimTime, eModifierOperation.Add, 0.25f));
                    modifierList.Add(new Modifier(eModifierType.ArtyReloadTime, eModifierOperation.Add, 0.15f));
                    return new Affect("LS_Affect_Experience0", type, modifierList);
                // Tested, Veteran and Elite set the same nine stats in the same order and scale
                // them in steps. ReloadTime goes -0.11, -0.22, -0.33; BoidDmgRes 0.11, 0.22, 0.33;
                // SuppressionResistance 0.33, 0.66, 1. Changing one tier breaks that progression
                // unless the other tiers follow.
                case eAffectType.Affect_ExpLevel_Tested:
                    modifierList.Add(new Modifier(eModifierType.ReloadTime, eModifierOperation.Add, -0.11f));
                    modifierList.Add(new Modifier(eModifierType.FlatAccuracy, eModifierOperation.Add, 0.02f));
                    modifierList.Add(new Modifier(eModifierType.MultAccuracy, eModifierOperation.Add, 0.05f));
                    modifierList.Add(new Modifier(eModifierType.VehDirDmgRes, eModifierOperation.Add, 0.05f));
                    modifierList.Add(new Modifier(eModifierType.BoidDmgRes, eModifierOperation.Add, 0.11f));
                    modifierList.Add(new Modifier(eModifierType.UniversalAreaDmgRes, eModifierOperation.Add, 0.05f));
                    modifierList.Add(new Modifier(eModifierType.SuppressionResistance, eModifierOperation.Add, 0.33f));
                    modifierList.Add(new Modifier(eModifierType.ArtyAimTime, eModifierOperation.Add, -0.15f));
                    modifierList.Add(new Modifier(eModifierType.ArtyReloadTime, eModifierOperation.Add, -0.15f));
                    return new Affect("LS_Affect_Experience1", type, modifierList);
                case eAffectType.Affect_ExpLevel_Veteran:
                    modifierList.Add(new Modifier(eModifierType.ReloadTime, eModifierOperation.Add, -0.22f));
                    modifierList.Add(new Modifier(eModifierType.FlatAccuracy, eModifierOperation.Add, 0.04f));
                    modifierList.Add(new Modifier(eModifierType.MultAccuracy, eModifierOperation.Add, 0.1f));
                    modifierList.Add(new Modifier(eModifierType.VehDirDmgRes, eModifierOperation.Add, 0.1f));
                    modifierList.Add(new Modifier(eModifierType.BoidDmgRes, eModifierOperation.Add, 0.22f));
                    modifierList.Add(new Modifier(eModifierType.UniversalAreaDmgRes, eModifierOperation.Add, 0.1f));
                    modifierList.Add(new Modifier(eModifierType.SuppressionResistance, eModifierOperation.Add, 0.66f));
                    modifierList.Add(new Modifier(eModifierType.ArtyAimTime, eModifierOperation.Add, -0.25f));
                    modifierList.Add(new Modifier(eModifierType.ArtyReloadTime, eModifierOperation.Add, -0.25f));
                    return new Affect("LS_Affect_Experience2", type, modifierList);
                case eAffectType.Affect_ExpLevel_Elite:
                    modifierList.Add(new Modifier(eModifierType.ReloadTime, eModifierOperation.Add, -0.33f));
                    modifierList.Add(new Modifier(eModifierType.FlatAccuracy, eModifierOperation.Add, 0.06f));
                    modifierList.Add(new Modifier(eModifierType.MultAccuracy, eModifierOperation.Add, 0.15f));
                    modifierList.Add(new Modifier(eModifierType.VehDirDmgRes, eModifierOperation.Add, 0.15f));
                    modifierList.Add(new Modifier(eModifierType.BoidDmgRes, eModifierOperation.Add, 0.33f));
                    modifierList.Add(new Modifier(eModifierType.UniversalAreaDmgRes, eModifierOperation.Add, 0.15f));
                    modifierList.Add(new Modifier(eModifierType.SuppressionResistance, eModifierOperation.Add, 1f));
                    modifierList.Add(new Modifier(eModifierType.ArtyAimTime, eModifierOperation.Add, -0.33f));
                    modifierList.Add(new Modifier(eModifierType.ArtyReloadTime, eModifierOperation.Add, -0.33f));
                    return new Affect("LS_Affect_Experience3", type, modifierList);
                case eAffectType.Affect_InfOnlyBonus:
                    // Adds 0.15 to CoverDefense, the same amount the forest and hasty-position
                    // cases add, and gives BoidDmgRes 1.5 through the two-argument form.
                    modifierList.Add(new Modifier(eModifierType.CoverDefense, eModifierOperation.Add, 0.15f));
                    modifierList.Add(new Modifier(eModifierType.BoidDmgRes, 1.5f));
                    return new Affect("", type, modifierList);
                case eAffectType.Affect_InOpenTerrain:
                    // CoverBoidDirDmgRes rises from 1.15 in open terrain to 1.55 in forest and 2
                    // in urban terrain. Forest and urban also add cover defense and dismount
                    // targeting, and cut ShotNoise by 0.2.
                    modifierList.Add(new Modifier(eModifierType.CoverBoidDirDmgRes, 1.15f));
                    return new Affect("", type, modifierList);
                case eAffectType.Affect_InForestTerrain:
                    modifierList.Add(new Modifier(eModifierType.CoverDefense, eModifierOperation.Add, 0.15f));
                    modifierList.Add(new Modifier(eModifierType.ChanceToTargetDismounts, 2f));
                    modifierList.Add(new Modifier(eModifierType.CoverBoidDirDmgRes, 1.55f));
                    modifierList.Add(new Modifier(eModifierType.CoverBoidAreaDmgRes, 1.25f));
                    modifierList.Add(new Modifier(eModifierType.ShotNoise, eModifierOperation.Add, -0.2f));
                    return new Affect("LS_Affect_Forest", type, modifierList);
                case eAffectType.Affect_InUrbanTerrain:
                    modifierList.Add(new Modifier(eModifierType.CoverDefense, eModifierOperation.Add, 0.25f));
                    modifierList.Add(new Modifier(eModifierType.CoverVehAreaDmgRes, 1.2f));
                    modifierList.Add(new Modifier(eModifierType.ChanceToTargetDismounts, 2.5f));
                    modifierList.Add(new Modifier(eModifierType.CoverBoidDirDmgRes, 2f));
                    modifierList.Add(new Modifier(eModifierType.CoverBoidAreaDmgRes, 2f));
                    modifierList.Add(new Modifier(eModifierType.ShotNoise, eModifierOperation.Add, -0.2f));
                    return new Affect("LS_Affect_Urban", type, modifierList);
                case eAffectType.Affect_InNegCover:
                    // The only case in this switch that gives CoverVehAreaDmgRes or
                    // CoverBoidAreaDmgRes a value below 1 (0.85), and the only one that adds a
                    // negative CoverDefense (-0.33).
                    modifierList.Add(new Modifier(eModifierType.MultAccuracy, eModifierOperation.Add, -0.15f));
                    modifierList.Add(new Modifier(eModifierType.ReloadTime, eModifierOperation.Add, 0.15f));
                    modifierList.Add(new Modifier(eModifierType.CoverDefense, eModifierOperation.Add, -0.33f));
                    modifierList.Add(new Modifier(eModifierType.CoverVehAreaDmgRes, 0.85f));
                    modifierList.Add(new Modifier(eModifierType.CoverBoidAreaDmgRes, 0.85f));
                    return new Affect("LS_Affect_NegCover", type, modifierList);
                case eAffectType.Affect_HastyPosition:
                    // Hasty and Prepared positions touch the same stats, with larger values for
                    // Prepared: CoverDefense +0.15 against +0.6, CoverBoidAreaDmgRes 2 against
                    // 7.5, AdditionalStealthMeters +40 against +75. Only Prepared also adds
                    // FlatAccuracy.
                    modifierList.Add(new Modifier(eModifierType.CoverDefense, eModifierOperation.Add, 0.15f));
                    modifierList.Add(new Modifier(eModifierType.CoverVehAreaDmgRes, 1.15f));
                    modifierList.Add(new Modifier(eModifierType.ChanceToTargetDismounts, 2f));
                    modifierList.Add(new Modifier(eModifierType.CoverBoidDirDmgRes, 2.5f));
                    modifierList.Add(new Modifier(eModifierType.CoverBoidAreaDmgRes, 2f));
                    modifierList.Add(new Modifier(eModifierType.ShotNoise, eModifierOperation.Add, -0.1f));
                    modifierList.Add(new Modifier(eModifierType.AdditionalStealthMeters, eModifierOperation.Add, 40f));
                    return new Affect("LS_Affect_Hasty", type, modifierList);
                case eAffectType.Affect_PreparedPosition:
                    modifierList.Add(new Modifier(eModifierType.CoverDefense, eModifierOperation.Add, 0.6f));
                    modifierList.Add(new Modifier(eModifierType.CoverVehAreaDmgRes, 4f));
                    modifierList.Add(new Modifier(eModifierType.ChanceToTargetDismounts, 3f));
                    modifierList.Add(new Modifier(eModifierType.CoverBoidDirDmgRes, 3.5f));
                    modifierList.Add(new Modifier(eModifierType.CoverBoidAreaDmgRes, 7.5f));
                    modifierList.Add(new Modifier(eModifierType.FlatAccuracy, eModifierOperation.Add, 0.02f));
                    modifierList.Add(new Modifier(eModifierType.ShotNoise, eModifierOperation.Add, -0.33f));
                    modifierList.Add(new Modifier(eModifierType.AdditionalStealthMeters, eModifierOperation.Add, 75f));
                    return new Affect("LS_Affect_Prepared", type, modifierList);
                // Standard and special modes carry no modifiers; they are built so that GetAffect
                // can still find an entry for these types.
                case eAffectType.Affect_StandardMode:
                    return new Affect("", type, modifierList);
                case eAffectType.Affect_SpecialMode:
                    return new Affect("", type, modifierList);
                case eAffectType.Affect_InfDismounted:
                    // Dismounted infantry, difficult terrain and Slow40 apply the identical Speed
                    // OverrideMin 0.4 modifier and differ only in their string key.
                    modifierList.Add(new Modifier(eModifierType.Speed, eModifierOperation.OverrideMin, 0.4f));
                    return new Affect("", type, modifierList);
                case eAffectType.Affect_DiffTerrain:
                    modifierList.Add(new Modifier(eModifierType.Speed, eModifierOperation.OverrideMin, 0.4f));
                    return new Affect("LS_Affect_DiffTerrain", type, modifierList);
                case eAffectType.Affect_Road:
                    // An Add of 0.2 on Speed, unlike the OverrideMin entries used by the slowing
                    // cases.
                    modifierList.Add(new Modifier(eModifierType.Speed, eModifierOperation.Add, 0.2f));
                    return new Affect("", type, modifierList);
                case eAffectType.Affect_RetreatMode:
                    // Retreat puts 1.33 on Speed through the two-argument form and adds 0.25
                    // CoverDefense. Retreat protection below only adds 0.65 CoverDefense.
                    modifierList.Add(new Modifier(eModifierType.Speed, 1.33f));
                    modifierList.Add(new Modifier(eModifierType.CoverDefense, eModifierOperation.Add, 0.25f));
                    return new Affect("LS_Affect_Retreat", type, modifierList);
                case eAffectType.Affect_Retreat_Protection:
                    modifierList.Add(new Modifier(eModifierType.CoverDefense, eModifierOperation.Add, 0.65f)); ;
                    return new Affect("LS_Affect_SmokeScreen", type, modifierList);
                case eAffectType.Affect_NOTUSED_1:
                    return new Affect("LS_Affect_RefitZone", type, modifierList);
                case eAffectType.Affect_NightTime:
                    return new Affect("", type, modifierList);
                case eAffectType.Affect_InHQRadius:
                    modifierList.Add(new Modifier(eModifierType.RefitSpeed, eModifierOperation.Add, 0.66f));
                    modifierList.Add(new Modifier(eModifierType.ArtyAimTime, eModifierOperation.Add, -0.33f));
                    modifierList.Add(new Modifier(eModifierType.ArtyReloadTime, eModifierOperation.Add, -0.33f));
                    modifierList.Add(new Modifier(eModifierType.MultAccuracy, eModifierOperation.Add, 0.15f));
                    modifierList.Add(new Modifier(eModifierType.CombatSuppressionRegen, eModifierOperation.Add, 0.5f));
                    modifierList.Add(new Modifier(eModifierType.SuppressionResistance, eModifierOperation.Add, 0.5f));
                    return new Affect("LS_Affect_HQRadius", type, modifierList);
                case eAffectType.Affect_Pinned:
                    // Uses the same Speed OverrideMin 0.25 as Slow25, combined with defensive
                    // gains, including an Add of 1.75 on BoidDmgRes.
                    modifierList.Add(new Modifier(eModifierType.Speed, eModifierOperation.OverrideMin, 0.25f));
                    modifierList.Add(new Modifier(eModifierType.CoverDefense, eModifierOperation.Add, 0.2f));
                    modifierList.Add(new Modifier(eModifierType.CoverVehAreaDmgRes, 1.5f));
                    modifierList.Add(new Modifier(eModifierType.BoidDmgRes, eModifierOperation.Add, 1.75f));
                    return new Affect("LS_Affect_Pinned", type, modifierList);
                case eAffectType.Affect_TA_Rally:
                    // Rally and Fury both add 1 to SuppressionResistance. They use the
                    // two-argument ReloadTime form with values below 1 (0.5 and 0.4), the reverse
                    // of Suppression and Panic, which use 1.15 and 1.75 on the same stat.
                    modifierList.Add(new Modifier(eModifierType.CombatSuppressionRegen, eModifierOperation.Add, 12f));
                    modifierList.Add(new Modifier(eModifierType.SuppressionResistance, eModifierOperation.Add, 1f));
                    modifierList.Add(new Modifier(eModifierType.ReloadTime, 0.5f));
                    return new Affect("LS_Affect_Rally", type, modifierList);
                case eAffectType.Affect_Fury:
                    modifierList.Add(new Modifier(eModifierType.SuppressionResistance, eModifierOperation.Add, 1f));
                    modifierList.Add(new Modifier(eModifierType.MultAccuracy, eModifierOperation.Add, 0.2f));
                    modifierList.Add(new Modifier(eModifierType.ReloadTime, 0.4f));
                    return new Affect("LS_Affect_Fury", type, modifierList);
                case eAffectType.Affect_NBC_Chem:
                    modifierList.Add(new Modifier(eModifierType.SuppressionResistance, eModifierOperation.Add, -0.33f));
                    modifierList.Add(new Modifier(eModifierType.VehDirDmgRes, eModifierOperation.Add, -0.33f));
                    return new Affect("LS_Affect_NBC_Chem", type, modifierList);
                case eAffectType.Affect_BadWeather:
                    // An explicit Multiply on Speed, 0.85 here and 0.65 for the helo variant,
                    // rather than the OverrideMin form.
                    modifierList.Add(new Modifier(eModifierType.Speed, eModifierOperation.Multiply, 0.85f));
                    return new Affect("", type, modifierList);
                case eAffectType.Affect_BadWeather_Helo:
                    modifierList.Add(new Modifier(eModifierType.Speed, eModifierOperation.Multiply, 0.65f));
                    return new Affect("", type, modifierList);
                case eAffectType.Affect_MobDef_Transport_Buff:
                    modifierList.Add(new Modifier(eModifierType.UniversalAreaDmgRes, 3f));
                    return new Affect("", type, modifierList);
                case eAffectType.Affect_SAM_ECM:
                    modifierList.Add(new Modifier(eModifierType.MultAccuracy, eModifierOperation.Add, -0.5f));
                    return new Affect("LS_Affect_ECM_Event", type, modifierList);
                case eAffectType.Affect_PsyOps:
                    modifierList.Add(new Modifier(eModifierType.SuppressionResistance, eModifierOperation.Multiply, 0.7f));
                    return new Affect("", type, modifierList);
                case eAffectType.Affect_Slow25:
                    // The four Slow entries differ only in their OverrideMin value, which matches
                    // the number in the name as a fraction: 25 gives 0.25, 40 gives 0.4, 60 gives
                    // 0.6 and 80 gives 0.8.
                    modifierList.Add(new Modifier(eModifierType.Speed, eModifierOperation.OverrideMin, 0.25f));
                    return new Affect("", type, modifierList);
                case eAffectType.Affect_Slow40:
                    modifierList.Add(new Modifier(eModifierType.Speed, eModifierOperation.OverrideMin, 0.4f));
                    return new Affect("", type, modifierList);
                case eAffectType.Affect_Slow60:
                    modifierList.Add(new Modifier(eModifierType.Speed, eModifierOperation.OverrideMin, 0.6f));
                    return new Affect("", type, modifierList);
                case eAffectType.Affect_Slow80:
                    modifierList.Add(new Modifier(eModifierType.Speed, eModifierOperation.OverrideMin, 0.8f));
                    return new Affect("", type, modifierList);
                case eAffectType.Affect_Ambush:
                    modifierList.Add(new Modifier(eModifierType.AdditionalStealthMeters, eModifierOperation.Add, 75f));
                    return new Affect("", type, modifierList);
                case eAffectType.Affect_MasterNerf:
                    // Every modifier in this case uses an explicit Multiply. Factors are slightly
                    // below 1 on resistances and cover, and slightly above 1 on artillery and
                    // reload times.
                    modifierList.Add(new Modifier(eModifierType.VehDirDmgRes, eModifierOperation.Multiply, 0.95f));
                    modifierList.Add(new Modifier(eModifierType.SuppressionResistance, eModifierOperation.Multiply, 0.95f));
                    modifierList.Add(new Modifier(eModifierType.ArtyAimTime, eModifierOperation.Multiply, 1.1f));
                    modifierList.Add(new Modifier(eModifierType.ArtyReloadTime, eModifierOperation.Multiply, 1.05f));
                    modifierList.Add(new Modifier(eModifierType.ReloadTime, eModifierOperation.Multiply, 1.05f));
                    modifierList.Add(new Modifier(eModifierType.CoverDefense, eModifierOperation.Multiply, 0.95f));
                    return new Affect("", type, modifierList);
                default:
                    throw new Exception("No matching affect found for type " + type.ToString());
            }
        }
    }
}
