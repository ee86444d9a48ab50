/*
 * Posts attack-mode announcements: a hint three seconds after start, and important messages when
 * sudden death fires or a counter-attack begins. Setup has to be given both managers before the
 * component is disabled, because OnDisable detaches the handlers from those same two instances.
 */
using System.Collections;
using meldefen.Localization;
using meldefen.Regiments.GUI;
using PlayerGUI = meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
    public class AtkAnnouncer : GameModeAnnouncerBase {
        AtkSuddenDeathManager suddenDeath;
        AtkCounterAttackManager caManager;
        
        public void Setup(AtkSuddenDeathManager suddenDeath, AtkCounterAttackManager caManager) {
            this.suddenDeath = suddenDeath;
            this.caManager = caManager;

            this.suddenDeath.SuddenDeathActivated += SuddenDeathHandler;
            this.caManager.CounterAttackStarted += CounterAttackHandler;
        }

        protected override void Start() {
            base.Start();
            
            StartCoroutine(DelayTaskPost());
        }

        /// <summary>
        /// Waits in real-time seconds, so the hint appears three seconds after Start even when game
        /// time is scaled or paused.
        /// </summary>
        IEnumerator DelayTaskPost() {
            yield return new WaitForSecondsRealtime(3);
            PlayerGUI.AnnouncerPanel.active.AddMessage(eAnnouncementType.Regular, "LS_AnnouncerMessage_Hint_Atk");
        }

        protected override void OnDisable() {
            base.OnDisable();
            suddenDeath.SuddenDeathActivated -= SuddenDeathHandler;
            caManager.CounterAttackStarted -= CounterAttackHandler;
        }

        private void SuddenDeathHandler() {
            PlayerGUI.AnnouncerPanel.active.AddMessage(eAnnouncementType.Important, "LS_AnnouncerMessage_SuddenDeath_Atk");
        }

        /// <summary>
        /// Shows a range rather than the exact count. A jittered count of 5 reads "4-6". A count of
        /// 1 or 0 reads "1-2", because min never drops below 1 and max always stays above min.
        /// </summary>
        private void CounterAttackHandler(int spawnCount) {
            //Add a mild jitter
            spawnCount = WPUtils.RandomizeValue(spawnCount, 25);
            int min = Mathf.Max(1, spawnCount - 1);
            int max = Mathf.Max(min + 1, spawnCount + 1);
            string msg = (min.ToString() + "-" + max).TagColor(new Color(1, 0.7f, 0));
            var color = Color.Lerp(Color.red, Color.yellow, 0.2f);
            PlayerGUI.AnnouncerPanel.active.AddMessage(eAnnouncementType.Important,color, string.Format(LocalizationManager.GetString("LS_AnnouncerMessage_CounterAttack"), msg));
        }
    }
}
