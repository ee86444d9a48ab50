/*
 * Tracks the runtime state of one tac aid in a task force: its price, base delay and two
 * persistent timers, one for the cooldown after a call and one for accumulated extra delay.
 * Readiness requires the two remaining times together to reach zero, and availability adds the
 * commander's point check. Both timers are created already finished so the aid starts ready, and
 * OnDestroy must be called to release them.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.TacAids;
using UnityEngine;

namespace meldefen.Regiments
{
    public class TacAidArticleInstance
    {
        public TaskForce taskForce { get; protected set; }
        public TacAidParametersBase tacAidParameters { get; protected set; }

        //cost
        public int price { get; protected set; }
        public int delay { get; protected set; }
        /// <summary>
        /// Each added delay instance stretches the base delay by a global fraction, then the reload
        /// modifier scales it; e.g. delay 120 with two instances and fraction f gives mod * (120 +
        /// 240f).
        /// </summary>
        public float fullCalcDelay { get => GetReloadMod() * (delay + (delayInstancesCount * GLOBALS.AIRUNIT_LOSS_EXTRA_DELAY_FRAC) * delay); }
        public float timeLeft { get => lastCallTimer.timeLeft + extraDelayLeft; }
        public float extraDelayLeft { get => extraDelayTimer.timeLeft; }

        public int delayInstancesCount { get; protected set; }
        private MBTimer lastCallTimer;
        private MBTimer extraDelayTimer;

        public bool forceDisable;

        public TacAidArticleInstance(TacAidArticle article, TaskForce taskForce)
        {
            this.taskForce = taskForce;
            tacAidParameters = article.tacAidParameters;
            price = article.actualPrice;
            delay = article.actualDelay;
            lastCallTimer = TimerManager.active.GetPersistentTimer(1f, null);
            lastCallTimer.ForceFinish();
            extraDelayTimer = TimerManager.active.GetPersistentTimer(1f, null);
            extraDelayTimer.ForceFinish();
        }
        public void OnDestroy()
        {
            TimerManager.active.RemovePersistentTimer(lastCallTimer);
            TimerManager.active.RemovePersistentTimer(extraDelayTimer);
        }
        public bool IsAvailableFor(Commander cmdr)
        {
            return !forceDisable && isReady && cmdr.TAPoints.IsAffordable(price);
        }
        public void ResetDelay()
        {
            ResetDelay(GLOBALOVERRIDES.INSTANT_TAs ? 0.1f : delay * GetReloadMod(), GLOBALOVERRIDES.INSTANT_TAs);
        }
        public void ResetDelay(float time, bool force = false)
        {
            delayInstancesCount = 0;
            // The extra-delay count is cleared first; unless forced, the cooldown is only
            // lengthened, so a shorter time never cuts a longer remaining wait.
            if (!force && lastCallTimer.timeLeft >= time) return;
            lastCallTimer.Start(time);
        }
        public void AddDelay(float time)
        {
            // A finished timer is restarted, while a running one is extended, so extra delays add
            // up.
            if (extraDelayTimer.isDone)
            {
                extraDelayTimer.Start(time);
            }
            else
            {
                extraDelayTimer.timeLeft += time;
            }
            delayInstancesCount++;
        }
        public void ChangePrice(int newPrice)
        {
            price = newPrice;
        }
        public bool isReady
        {
            get
            {
                if (forceDisable) return false;
                return timeLeft <= 0;
            }
        }

        public float GetReloadMod()
        {
            // Lerp clamps the level to 0..1, so the modifier runs from 1 down to 0.5; e.g. level
            // 0.5 gives 0.75.
            return tacAidParameters.isAffectedByTALevel ? Mathf.Lerp(1f, 0.5f, taskForce.commander.RegLevel_TAs) : 1f;
        }
    }
}
