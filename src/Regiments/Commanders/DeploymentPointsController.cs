/*
 * Tracks one commander's deployment points. Setup resets state and starts two loops. The first
 * pays starting points after a short real-time delay, then adds income each second, scaled by the
 * income curve, player count, match length and modifiers. The second returns points from lost or
 * retreated platoons after a block time, capped so held plus invested points stay within
 * maxPoints. The PlatoonRemoved handler feeds that loop with loss records and refunds undeployed
 * platoons at once.
 */
using meldefen.Regiments.Platoons;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sirenix.OdinInspector;

namespace meldefen.Regiments.Commanders {
    public class DeploymentPointsController : CommanderInfrastructureBase {
        /// <summary>
        /// Pending refund for one removed platoon: seconds left before recoup starts and points
        /// still owed.
        /// </summary>
        protected class PltLossRecord {
            public float blockTimeLeft;
            public float pointsLeft;
            public bool isRetreater;

            public PltLossRecord(float points, float dpBlockTime, bool isRetreater) {
                this.pointsLeft = points;
                this.blockTimeLeft = dpBlockTime;
                this.isRetreater = isRetreater;
            }
        }

        public IncomeParameters incomeParameters {
            get;
            protected set;
        }

        public int maxPoints = 3000;

        public int currentPoints {
            get { return HackRound(realPoints); }
        }

        public int buyUAAllocatedPoints { get; set; }

        // in seconds
        public const int incomePeriod = 1;
        public const int incomeBaseStep = 10;

        protected float realPoints;
        protected float realTotalPointsPool;

        protected IncomeParameters incomeParams;
        protected IncomeModifiers incomeMods;

        protected List<PltLossRecord> lossRecords;

        public int remainingPointsPool {
            get { return HackRound(realTotalPointsPool); }
        }

        public int income {
            get { return Mathf.RoundToInt(attenuatedIncome); }
        }

        /// <summary>
        /// Income curve value at game time times player-count attenuation, time attenuation and the
        /// income modifier. The income property rounds it, so a value below 0.5 pays nothing.
        /// </summary>
        float attenuatedIncome {
            get { return incomeParams.GetIncome(gameT) * GetPlayerAttenuation() * GetTimeAttenuation()*incomeMods.dpIncomeMod; }
        }

        public float totalDeathPool {
            get {
                return lossRecords.Sum(lr => lr.pointsLeft);
            }
        }

        public float gameT {
            get { return GameController.active.gameTimeT; }
        }

        public int totalInvested {
            get { return commander.subordinatePlatoons.Sum(p => p.pointsInvested); }
        }

        /// <summary>
        /// Must run before the loops and handler are used, since it creates lossRecords and sets
        /// incomeParams and incomeMods that they read. StopAllCoroutines keeps a second call from
        /// running two copies of each loop, and removing the handler before adding it keeps one
        /// subscription.
        /// </summary>
        public void Setup(IncomeParameters dpParams, IncomeModifiers incomeMods) {
            this.lossRecords = new List<PltLossRecord>();

            this.incomeParams = dpParams;
            this.incomeMods = incomeMods;
            this.maxPoints = dpParams.maxDPs;

            this.realPoints = 0f;

            if (commander is PlayerCommander) {
                AddDPs(GLOBALOVERRIDES.ADD_DP_POINTS);
            }

            StopAllCoroutines();

            StartCoroutine(IncomeCoroutine());
            StartCoroutine(DeathRecoupCoroutine());

            PlatoonEvents.PlatoonRemoved -= PltArticleDeathHandler;
            PlatoonEvents.PlatoonRemoved += PltArticleDeathHandler;
        }

        void OnDestroy() {
            PlatoonEvents.PlatoonRemoved -= PltArticleDeathHandler;
        }

        // Publics

        protected int HackRound(float value) {
            // Rounds to hundredths as an int, then integer division drops the fraction: 12.345
            // gives 1235, then 12; 12.996 gives 1300, then 13. Negative values truncate toward
            // zero.
            return Mathf.RoundToInt(value * 100) / 100;
        }

        public int GetSaveTotals() {

            // Sum of held points, unrecouped losses and the points pool, limited to between 0 and
            // maxPoints minus what is invested (never below 0). With maxPoints 1000 and 700
            // invested, a sum of 450 saves as 300.
            return Mathf.Clamp(
                HackRound(
                    (realPoints + totalDeathPool + realTotalPointsPool)
                ), 0, Mathf.Max(0, maxPoints - totalInvested)
            );

        }

        public int GetNonAllocatedDPs() {
            return currentPoints - buyUAAllocatedPoints;
        }

        public virtual void AddDPs(float points) {
            // Points stay between 0 and maxPoints; anything beyond is dropped.
            realPoints = Mathf.Clamp(realPoints + points, 0, maxPoints);
        }

        public virtual void SetDPs(float points, int maxPoints) {
            this.maxPoints = maxPoints;
            realPoints = Mathf.Clamp(points, 0, maxPoints);
        }

        public virtual void RemoveDPs(int points, bool checkForMinus = true) {
            realPoints = Mathf.Clamp(realPoints - points, 0, maxPoints);
        }

        public void IncreaseMaxDPs(int points) {
            this.maxPoints += points;
        }

        public void DecreaseMaxDPs(int points) {
            this.maxPoints -= points;
        }


        // Coroutines

        IEnumerator IncomeCoroutine() {
            var wfs = new WaitForSeconds(incomePeriod);


            // Real-time wait, so the starting grant comes 0.3 s after Setup regardless of
            // Time.timeScale.
            yield return new WaitForSecondsRealtime(0.3f);

            AddDPs(this.GetStartingPoints());

            // income
            while (true) {
                yield return wfs;

                // Only a positive rounded income pays. Income is per incomeBaseStep seconds, so
                // each one-second tick adds a tenth: income 8 adds 0.8 points.
                if (this.income > 0) {
                    // increase points total
                    AddDPs((float)this.income / incomeBaseStep);
                }
            }
        }


        IEnumerator DeathRecoupCoroutine() {
            var incomePeriod = 1f;

            var wfs = new WaitForSeconds(incomePeriod);
            while (true) {
                var totalRecoup = 0f;

                for (int i = 0; i < lossRecords.Count; i++) {
                    var record = lossRecords[i];

                    // post battle wait 
                    if (record.blockTimeLeft > 0) {
                        // Each pass while blocked removes one second, so a 35 s block delays
                        // recoup by about 35 passes.
                        record.blockTimeLeft -= incomePeriod;
                        continue;
                    }
                    // recoup rate for this record
                    var dT = record.isRetreater ? incomeParams.GetRetreatRecoupRate() : incomeParams.GetLossRecoupRate(gameT);
                    dT *= incomeMods.refitMod;

                    // check how many points actually transferred
                    var transferred = WPUtils.Transfer(ref record.pointsLeft, dT);

                    // increase points total
                    totalRecoup += transferred;
                }

                // Room left under maxPoints after held and invested points. With maxPoints 1000,
                // realPoints 600 and 350 invested, the gap is 50, so a total recoup of 80 adds
                // only 50.
                var gap = maxPoints - realPoints - totalInvested;


                var final = Mathf.Clamp(totalRecoup, 0, Mathf.Clamp(gap, 0, maxPoints));
                AddDPs(final);

                // removal should be made last, so even potential overflow would be handeled correctly
                lossRecords.RemoveAll(lr => lr.pointsLeft <= 0);

                yield return wfs;
            }
        }

        // Privates

        int GetStartingPoints() {
            var total = incomeParams.startingDP * GLOBALOVERRIDES.START_DP_MOD * GetPlayerAttenuation() * incomeMods.dpStartMod;
            return Mathf.RoundToInt(total);
        }

        float GetPlayerAttenuation() {
            var playCount = CommandersManager.active.GetPlayCommandersCount(commander.side);
            // Attenuation raised to (players on this side minus 1): with 0.7, one player gives 1,
            // two give 0.7, three 0.49.
            return Mathf.Pow(incomeParams.playerCountAttenuation, playCount - 1);
        }

        float GetTimeAttenuation() {

            if (!incomeParams.useTimeAttenuation)
                return 1f;

            var multiplier = 1f;

            var time = GameController.active.timeModule.timeLimitMins;
            // Time attenuation applies only when the match limit is 20 minutes or more; below that
            // the multiplier stays 1.
            if (time >= 20f) {
                multiplier = GetTimeAttenuation(incomeParams.timeAttenuation, time, incomeParams.timeAttenuationMult);
            }
            return multiplier;
        }

        public static float GetTimeAttenuation(float breakTime, float timeLimit, float attenMult) {
            // (breakTime / timeLimit) raised to attenMult: breakTime 20, a 40-minute limit and
            // mult 1 give 0.5.
            return Mathf.Pow((breakTime / timeLimit), attenMult);
        }

        void PltArticleDeathHandler(PlatoonCore plt, PlatoonDeathEventData pded) {
            // Only this commander's platoons count; plain removals are ignored and undeployed
            // platoons get their invested points back at once.
            if (pded.loss.commander != this.commander)
                return;

            if (pded.eolState == ePltEOLState.Removed)
                return;

            if (pded.eolState == ePltEOLState.Undeployed) {
                AddDPs(plt.pointsInvested);
                return;
            }


            // Only platoons with a task force create loss records. The block time is divided by
            // refitMod, so a 35 s loss block with refitMod 2 becomes 17.5 s.
            if (pded.loss.taskForce != null) {

                var isRetreater = pded.eolState == ePltEOLState.Retreated;

                var points = plt.pointsInvested;
                var blockTime = (isRetreater ? incomeParams.retreatBlockTime : incomeParams.lossBlockTime) / incomeMods.refitMod;

                var record = new PltLossRecord(points, blockTime, isRetreater);
                this.lossRecords.Add(record);
            }
        }
    }
}
