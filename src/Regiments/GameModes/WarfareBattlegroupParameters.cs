/*
 * Mobile battlegroup asset that adds a reserve pool, the fraction of it available at the start and
 * a per-phase restore amount, plus behaviour values for an aggression cap, a reaction to node
 * capture and a per-minute reaction.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using meldefen.Regiments.AI.Skitter;
using Sirenix.OdinInspector;

namespace meldefen.Regiments.GameModes { 
[CreateAssetMenu(menuName = "Gameplay/GameMode/WarfareBG_Mobile")]
public class WarfareBattlegroupParameters : WarfareBattlegroupBase {
    [Header("Reserve Pool")]
    public float reservePool = 1000;
    /// <summary>
    /// Shown in the inspector as a slider limited to 0..1.
    /// </summary>
    [Range(0, 1)]
    public float startingPool01 = 1;
    public float perPhaseReserveRestore = 250;

    [Header("Behaviour")]
    public float aggressionCap = 100;
    public float nodeTakenReaction = 50;
    public float perMinuteReaction = 5;
}
}
