/*
 * Asset holding one battlegroup's setup: its coalition, camo and decals, spawn list and limits, TA
 * list, start flags, and base veterancy shares, which GetAdjVetPercentages scales by a difficulty
 * factor.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using Sirenix.OdinInspector;
using meldefen.Regiments.AI.Skitter;
using meldefen.Localization;

namespace meldefen.Regiments.GameModes {
public abstract class WarfareBattlegroupBase : ScriptableObject {
    public string locID;

    public eCoalitions coalition;

    [Space(5)]
    public CamoParameters camoParams;
    public DecalParameters decalParams;

    [Space(5)]
    public SpawnList spawnList;
    public SpawnLimits spawnLimits;
    public TAList taList;

    [Space(5)]
    public bool isInactiveAtStart;
    public bool isHiddenAtStart;

    /// <summary>
    /// Read by index 0–2 in GetAdjVetPercentages, so the array needs at least three entries.
    /// </summary>
    public float[] veterancyPercentages = new []{ 0.5f, 0.2f, 0.1f };

    /// <summary>
    /// Multiplies each of the first three shares by diffMod and clamps the result to 0..1. For
    /// example, 0.5 × 1.15 gives 0.575, and 0.5 × 2.5 is clamped to 1. Any entries after the third
    /// are ignored.
    /// </summary>
    public float[] GetAdjVetPercentages(float diffMod) {
        var r = new float[3];
        for (int i = 0; i < 3; i++) {
            r[i] = Mathf.Clamp01(veterancyPercentages[i] * diffMod);
        }
        return r;
    }
}
}
