/*
 * Turns attack-spawn events from a WarfareEnemySpawnManager into announcer messages. Setup stores
 * the options and subscribes AttackHandler to AttackSpawned, and OnDisable removes it, so Setup
 * must run before the component is disabled or caManager is still null there. Each handler call
 * drops small attacks, blurs the count into a range and posts a colored, localized message to the
 * active announcer panel.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI;
using PlayerGUI = meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;
using meldefen.Regiments.Zones;
using System;
using System.Linq;
using UnityEngine;
using meldefen.Localization;
using meldefen.Regiments.AI.Roach;

namespace meldefen.Regiments.GameModes {
public class WarfareAnnouncer : GameModeAnnouncerBase {
    private WarfareEnemySpawnManager caManager;
    private bool notifyAboutAttacks;
    private bool notifyAsCAs;

    public void Setup(WarfareEnemySpawnManager caManager, bool notifyAboutAttacks, bool notifyAsCAs) {
        this.caManager = caManager;
        this.notifyAboutAttacks = notifyAboutAttacks;
        this.notifyAsCAs = notifyAsCAs;

        this.caManager.AttackSpawned += AttackHandler;
    }

    protected override void Start() {
        base.Start();
    }

    protected override void OnDisable() {
        base.OnDisable();
        caManager.AttackSpawned -= AttackHandler;
    }

    /// <summary>
    /// A count of 1 or less never announces. A count of 2 must pass both random checks, about 0.25
    /// × 0.8, so roughly 20% of the time. A count of 3 passes only the second check, about 80% of
    /// the time, and 4 or more always passes.
    /// </summary>
    private void AttackHandler(int spawnCount) {
        if (!notifyAboutAttacks) { return; }
        if (spawnCount <= 1) { return; }
        if (spawnCount <= 2 && UnityEngine.Random.value > 0.25f ) {
            return;
        }
        if (spawnCount <= 3 && UnityEngine.Random.value > 0.8f ) {
            return;
        }

        spawnCount = WPUtils.RandomizeValue(spawnCount, 25);
        // The count is randomized and then shown as a range that is at least 1 at the low end and
        // always spans two. A randomized 1 gives low 1 and high max(2, 2) = 2, shown as "1-2". A
        // randomized 5 gives "4-6".
        var lowCount = Mathf.Max(1, spawnCount - 1);
        var highCount = Mathf.Max(lowCount + 1, spawnCount + 1);
        var spawnCountStr = $"{lowCount}-{highCount}".TagColor(new Color(1, .7f, 0));

        var color = Color.Lerp(Color.red, Color.yellow, 0.2f);
        // notifyAsCAs selects the counter-attack wording over the plain attack wording, and both
        // keys expect the range as argument {0}.
        var locKey = notifyAsCAs ? "LS_AnnouncerMessage_CounterAttack" : "LS_AnnouncerMessage_Attack";
        PlayerGUI.AnnouncerPanel.active.AddMessage(eAnnouncementType.Important, color, 
        string.Format(LocalizationManager.GetString(locKey), spawnCountStr)
        );
    }
}
}
