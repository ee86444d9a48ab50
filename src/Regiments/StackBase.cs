using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Units;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.SaveStates;

namespace meldefen.Regiments
{
    /// <summary>
    /// Shared reserve bookkeeping for a buyable stack: remaining units, cooldown timer, ammo
    /// carried over, experience and kill records. Subclasses decide how a removed platoon feeds
    /// back into these.
    /// </summary>
    public abstract class StackBase
    {
        /// <summary>
        /// Marks an unlimited stack in maxCapacity and remainingStackUnits.
        /// </summary>
        public const int UNLIM = -1;

        #region fields
        // spawning and availability
        public int maxCapacity = UNLIM;
        public bool forceDisable; // script only flag to disallow platoon from being bought

        // callsign
        public string callsign;
        public int tacNumCounter;
        /// <summary>
        /// stack's index in this taskforce.
        /// </summary>
        public int indexInTF;


        public int eventPriceAddition;
        /// <summary>
        /// While running, this timer blocks purchase; it is force-finished so a new stack starts
        /// available.
        /// </summary>
        protected MBTimer blockTimer;      // external timers that prevent the stack from resupplying
        /// <summary>
        /// Cooldowns in seconds that the removal handlers start on loss and on retreat.
        /// </summary>
        protected const float deathBlockMin = 60f, deathBlockMax = 120f, retreatBlock = 30f;
        public float ammo01 = 1f;

        public int unitsLost;
        public List<KillRecord> killRecords;
        #endregion

        #region properties
        // direct instance from PlatoonArticle that produced it
        public PlatoonArticle pltArticle { get; protected set; }
        public TaskForce taskForce { get; protected set; }
        //has to be public to allow update from external modules
        public PlatoonCore platoon { get; protected set; }
        // reference to platoon prefab, REMEMBER ONLY UNPRIVILEGED ACCESS
        public PlatoonParameters pltParameters { get => pltArticle.platoonParameters; }
        public bool isPltActive { get; protected set; } // flag for if the core is in play
        public bool isAmmoLimited { get { return isLimited || pltParameters.isHeavyArtillery; } }
        public int price { get => pltArticle.price + eventPriceAddition; }
        public eVeterancy initXPLevel { get => pltArticle.initXPlevel; }
        public eVeterancy stackXPLevel { get; protected set; }
        // for unit and army spawning
        public bool isLimited { get => pltArticle.isLimitedStack; } // stack or unlimited
        // forces player to either scale down a pre-built regiment or save the remaining units
        // so that the full platoons can be deployed when they re-become available
        public bool cantDeployFullPlt
        {
            get
            {
                // Only limited stacks can run short; this is true when fewer units remain than a
                // full platoon or company needs.
                return isLimited && remainingTotalUnits < maxSize;
            }
        }
        public int remainingStackUnits { get; protected set; } // calculated stack size, for when stack isn't filled
        public virtual int currentSize
        {
            get
            {
                if (!isLimited) return maxSize;
                return Mathf.Min(remainingStackUnits, maxSize);
            }
        }
        public virtual int maxSize { get => pltArticle.maxUnitCount; } // as defined by PPOI
        // misc
        // for irreversible RTB: dormant if no units left to spawn and not in repair (above code may cause delay)
        // for company eventStacks, this flag has to be disabled by event code explicitly.
        public bool isPurchaseable
        {
            get
            {
                // Supply platoons also need the active player above 10 supply points.
                return !forceDisable && !isStackBlocked && !isPltActive && !isDepleted
                    && (!pltParameters.isSupply || GameQueries.activePlayer.supplyPoints.currentSPs > 10);
            }
        }
        /// <summary>
        /// Unlimited stacks are never depleted, whatever their negative remaining count.
        /// </summary>
        public bool isDepleted { get => isLimited && !(remainingStackUnits > 0); }
        public float blockTimeLeft { get => blockTimer.timeLeft; } // for UI
        public bool isStackBlocked { get => !blockTimer.isDone; }
        #endregion

        //------------------------------------/
        //           External Events          /
        //------------------------------------/
        protected abstract void UnitRemovedHandler(UnitCore victim, UnitDeathEventData ded);
        public abstract void ProcessPlatoonRemoval(PlatoonCore plt, ePltEOLState eolState);

        //------------------------------------/
        //           housekeeping             /
        //------------------------------------/
        public virtual void Construct(int indexInTF, PlatoonArticle pltArticle, TaskForce taskForce)
        {
            // init stuff
            killRecords = new List<KillRecord>();
            // Random start so stacks do not all begin with the same tactical numbers; the upper
            // bound is exclusive, giving 1..79.
            tacNumCounter = Random.Range(1, 80);
            this.indexInTF = indexInTF;
            this.taskForce = taskForce;

            this.pltArticle = pltArticle;

            // Callsigns depend on the stack's position in the task force, so indexInTF must be set
            // first.
            taskForce.callsignGen.GenerateCallsign(indexInTF, taskForce.parameters.callsignPattern, (pltArticle.platoonParameters.isCompany),out callsign);

            // stack capacity init
            if (isLimited)
            {
                // Limited stacks start with the article's unit limit; unlimited ones hold UNLIM
                // (-1) in both fields.
                remainingStackUnits = maxCapacity = pltArticle.unitLimit;
            }
            else
            {
                remainingStackUnits = maxCapacity = UNLIM;
            }
            stackXPLevel = this.initXPLevel;

            //init timer
            blockTimer = TimerManager.active.GetPersistentTimer(5f, "plt stack " + this.price);
            blockTimer.ForceFinish();

            // subscribe to platoon removed event
            PlatoonEvents.PlatoonRemoved += PlatoonRemovedHandler;
            // Both static event subscriptions keep this stack alive until OnDestroy removes them.
            PlatoonEvents.UnitRemoved += UnitRemovedHandler;
        }
        /// <summary>
        /// Restores saved state after Construct; it appends to killRecords rather than replacing
        /// them.
        /// </summary>
        public void Init(StackSaveState stackSave)
        {
            // calculated stack size, for when stack isn't filled yet
            remainingStackUnits = stackSave.totalCount;
            // xp level on rebuild
            stackXPLevel = stackSave.xpLevel;
            ammo01 = stackSave.ammo01;
            unitsLost = stackSave.totalLosses;
            foreach (StackKillRecord r in stackSave.killRecords)
            {
                KillRecord killRecord = new KillRecord();
                killRecord.count = r.count;
                killRecord.plt = GUIDManager.GuidToSO<PlatoonParameters>(r.pltParamGUID);
                killRecords.Add(killRecord);
            }
        }

        public void OnDestroy()
        {
            PlatoonEvents.PlatoonRemoved -= PlatoonRemovedHandler;
            PlatoonEvents.UnitRemoved -= UnitRemovedHandler;
            // Must be called when the stack is discarded, or the handlers keep firing and the
            // timer keeps running.
            TimerManager.active.RemovePersistentTimer(blockTimer);
        }
        //------------------------------------/
        //           Public methods           /
        //------------------------------------/
        /// <summary>
        /// returns false in all cases a unit could not be taken, doesn't mutate anything in that regard
        /// </summary>
        /// <returns></returns>
        public bool TryTakeUnit()
        {
            if (!isLimited) return true; // unlimited
            // The Max guard below never changes a positive count; this check is what keeps the
            // count from going below zero.
            if (remainingStackUnits == 0) return false; // no available units
            remainingStackUnits = Mathf.Max(0, remainingStackUnits - 1);
            return true;
        }
        /// <summary>
        /// process the units/xps backup. Therefore identify faulty saves somewhere up the chain and either invalidate (back to 0)
        /// or go through with this to ressurect.
        /// </summary>
        public virtual void ProcessSaveStateFail(PlatoonSaveState pltSave)
        {
            // Hands a platoon's saved units and veterancy back to the reserve when restoring that
            // platoon fails.
            stackXPLevel = pltSave.xpLevel;
            if (isLimited)
            {
                remainingStackUnits += pltSave.unitCount;
            }
        }
        // to be used by UI
        public abstract int remainingTotalUnits { get; }
        public class KillRecord
        {
            public PlatoonParameters plt;
            public int count;
        }
        /// <summary>
        /// Called for every platoon removed anywhere; each subclass filters out platoons from other
        /// stacks.
        /// </summary>
        protected virtual void PlatoonRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            ProcessPlatoonRemoval(plt, pded.eolState);
        }
    }
}
