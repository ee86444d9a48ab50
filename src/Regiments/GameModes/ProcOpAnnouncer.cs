/*
 * Posts an announcer warning when the enemy spawn manager reports a new attack group. Setup must
 * be called with that manager before the component is disabled, because OnDisable unsubscribes
 * from the same manager. Two flags choose whether attacks are announced at all and whether they
 * use the counter-attack message.
 */
using UnityEngine;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen;
using meldefen.Localization;

namespace meldefen.Regiments.GameModes
{
    public class ProcOpAnnouncer : GameModeAnnouncerBase
    {
        private ProcOpEnemySpawnManager caManager;
        private bool notifyAboutAttacks;
        private bool notifyAsCAs;

        public void Setup(ProcOpEnemySpawnManager caManager, bool notifyAboutAttacks, bool notifyAsCAs)
        {
            this.caManager = caManager;
            this.notifyAboutAttacks = notifyAboutAttacks;
            this.notifyAsCAs = notifyAsCAs;

            this.caManager.AttackSpawned += AttackHandler;
        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            this.caManager.AttackSpawned -= AttackHandler;
        }

        /// <summary>
        /// One spawn never announces. Two spawns must pass the 25% check and then the 80% check, so
        /// roughly 20% are shown. Three spawns are shown about 80% of the time, and larger groups
        /// always are.
        /// </summary>
        private void AttackHandler(int spawnCount)
        {
            if (!notifyAboutAttacks) return;

            if (spawnCount <= 1) return;
            if (spawnCount <= 2 && Random.value > 0.25f) return;
            if (spawnCount <= 3 && Random.value > 0.8f) return;

            // The count is randomized by WPUtils.RandomizeValue, then shown as a range one either
            // side, at least 1 and at least two wide. So 5 becomes 4-6, and 1 or 0 becomes 1-2.
            spawnCount = WPUtils.RandomizeValue(spawnCount, 25f);
            int inefficiency = 1;
            int rangeMin = Mathf.Max(1, spawnCount - inefficiency);
            int rangeMax = Mathf.Max(rangeMin + 1, spawnCount + inefficiency);
            string formatted = (rangeMin + "-" + rangeMax).TagColor(new Color(1f, 0.7f, 0f));
            string locId = notifyAsCAs ? "LS_AnnouncerMessage_CounterAttack": "LS_AnnouncerMessage_Attack";
            AnnouncerPanel.active.AddMessage(eAnnouncementType.Important, Color.Lerp(Color.red, Color.yellow, 0.2f),
                new string[] { string.Format(LocalizationManager.GetString(new string[] { locId }), formatted) });
        }
    }
}
