/*
 * Decides when the skitter calls tactical aids. Init builds four targeters, each limited to its
 * own flags; Init must run before the coroutine's first check. At scene setup a persistent timer
 * is created and finished at once, reluctance starts at 60, and a coroutine checks every 5
 * seconds. When the timer is done, the best-rated proposal is bought if its rating beats both 20
 * and the current reluctance. Reluctance then rises and the timer restarts, and reluctance decays
 * each scene update without dropping below zero.
 */
using System.Linq;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.TacAids;
using System.Collections;
using System.Collections.Generic;
using MoreLinq;
using UnityEngine;

namespace meldefen.Regiments.AI.Skitter
{
    public class SkitterTacAids : SkitterBase
    {
        /// <summary>
        /// Reluctance lost per second; at 0.75 the starting value of 60 reaches 0 after 80 seconds.
        /// </summary>
        public float reluctanceDecay = 0.75f;
        
        private float reluctance;
        private StrikeTargeter strikeTargeter;
        private ObscurantsTargeter smokeTargeter;
        private CounterBatteryTargeter cbTargeter;
        private IllumTargeter illumTargeter;

        private MBTimer delayTimer;

        public void Init(AISetupParameters setup)
        {
            this.strikeTargeter = new StrikeTargeter(this.skitter, TacAidParametersBase.eTA_AIFlags.Strike | TacAidParametersBase.eTA_AIFlags.AirStrike);
            this.smokeTargeter = new ObscurantsTargeter(this.skitter, TacAidParametersBase.eTA_AIFlags.Cover);
            this.cbTargeter = new CounterBatteryTargeter(this.skitter, TacAidParametersBase.eTA_AIFlags.CounterBat);
            this.illumTargeter = new IllumTargeter(this.skitter, TacAidParametersBase.eTA_AIFlags.Illum);
        }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            this.delayTimer = TimerManager.active.GetPersistentTimer(1f, "skitterTacAids");
            // Finishing the timer right away lets the first check call an aid without waiting for
            // a cooldown.
            this.delayTimer.ForceFinish();
            this.reluctance = 60;
            this.StartCoroutine(this.Targeting());
        }

        private void OnDisable()
        {
            if (this.delayTimer != null)
            {
                TimerManager.active.RemovePersistentTimer(this.delayTimer);
            }
        }

        protected override void SceneUpdate()
        {
            this.reluctance -= Time.deltaTime * this.reluctanceDecay;
            this.reluctance = Mathf.Max(0f, this.reluctance);
        }

        private IEnumerator Targeting()
        {
            // One instance serves both the initial 5-second delay and each later pause.
            var wfs = new WaitForSeconds(5f);
            yield return wfs;

            while (true)
            {
                if (this.delayTimer.isDone)
                {
                    TryCallTacAid();
                }
                yield return wfs;
            }
        }

        private bool TryCallTacAid()
        {
            var taais = commander.GetAllTAAIs();

            var strikeProposal = this.strikeTargeter.GetTargetingProposal(taais);
            var obscurantsProposal = this.smokeTargeter.GetTargetingProposal(taais);
            var illumProposal = this.illumTargeter.GetTargetingProposal(taais);
            var cbProposal = this.cbTargeter.GetTargetingProposal(taais);

            List<TATargetingProposal> proposals = new List<TATargetingProposal>();
            if (strikeProposal != null)
                proposals.Add(strikeProposal);

            if (obscurantsProposal != null)
                proposals.Add(obscurantsProposal);

            if (illumProposal != null)
                proposals.Add(illumProposal);

            if (cbProposal != null)
                proposals.Add(cbProposal);

            if (proposals.Count == 0)
                return false;

            var proposal = proposals.MaxBy(p => p.rating);
            // A proposal needs a rating above 20 and above the current reluctance. For example,
            // with reluctance at 35 a rating of 30 is refused and a rating of 40 is accepted.
            if (proposal != null && proposal.rating > 20 && proposal.rating > this.reluctance)
            {
                this.CallTacAid(proposal);
                return true;
            }

            return false;
        }

        private void CallTacAid(TATargetingProposal proposal)
        {
            base.skitter.commander.tacAidFactory.BuyTacAid(proposal.taai, proposal.position);
            // Raises reluctance by the aid's delay scaled by the proposal's modifier, so aids with
            // longer delays hold off later calls longer. The int Range sets a cooldown of 15 to 59
            // seconds.
            this.reluctance += proposal.taai.delay * proposal.reluctanceMod;
            this.delayTimer.Start(Random.Range(15, 60));
        }
    }
}
