/*
 * Listens for removal events of air units, platoons, units and individual soldiers and turns them
 * into post-battle data. That data is per-side tallies of killed, wounded, missing, vehicles,
 * helicopters and aircraft, plus time-stamped loss reports naming loser and killer. Unit and
 * air-unit removals update the tallies and add a report, platoon destruction adds a report only,
 * and soldier removals add a casualty only. Containers are made in Awake before Start subscribes
 * the handlers, and OnDestroy unsubscribes them.
 */
using System;
using System.Collections.Generic;
using meldefen.Regiments.Dismounts;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Units;
using meldefen.Regiments.Aircraft;

namespace meldefen.Regiments.PostBattleReports
{
    public class KillReporter : ReporterBase
    {
        /// <summary>
        /// Gives scene-wide access to the reporter through instanceAccessor.
        /// </summary>
        public static KillReporter active
        {
            get { return instanceAccessor.instance; }
        }

        public List<LossReport> unitLossReports;
        public List<LossReport> pltLossReports;
        public List<AirUnitLossReport> airLossReports;

        /// <summary>
        /// Each increment in this class lands in one of these and in the matching session tally
        /// together; nothing here resets either set.
        /// </summary>
        public TotalLosses redLosses;
        public TotalLosses blueLosses;

        public TotalLosses redSessionLosses;
        public TotalLosses blueSessionLosses;

        /// <summary>
        /// When false, losses of Blue commanders other than the active player are left out of the
        /// tallies, though their loss reports are still recorded.
        /// </summary>
        public bool addAlliesToBlueLosses = true;

        private static SceneSingletonAccessor<KillReporter> instanceAccessor =
            new SceneSingletonAccessor<KillReporter>(false);

        #region initialization

        protected override void Awake()
        {
            base.Awake();

            redLosses = new TotalLosses();
            blueLosses = new TotalLosses();
            redSessionLosses = new TotalLosses();
            blueSessionLosses = new TotalLosses();

            unitLossReports = new List<LossReport>();
            pltLossReports = new List<LossReport>();
            airLossReports = new List<AirUnitLossReport>();
        }

        protected override void Start()
        {
            base.Start();

            AirUnitEvents.AirUnitRemoved += AirUnitRemovedHandler;

            PlatoonEvents.PlatoonRemoved += PlatoonDeathHandler;

            PlatoonEvents.UnitRemoved += UnitDeathHandler;

            PlatoonEvents.BoidRemoved += BoidDeathHandler;
        }

        /// <summary>
        /// The events are static, so a handler left subscribed would keep firing into a destroyed
        /// reporter.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            AirUnitEvents.AirUnitRemoved -= AirUnitRemovedHandler;

            PlatoonEvents.PlatoonRemoved -= PlatoonDeathHandler;

            PlatoonEvents.UnitRemoved -= UnitDeathHandler;

            PlatoonEvents.BoidRemoved -= BoidDeathHandler;
        }

        #endregion

        #region events

        private void AirUnitRemovedHandler(AirUnitCore unit,
            AirUnitDeathEventData aded)
        {
            // A removal without death data produces neither a tally nor a report.
            if (aded == null)
                return;

            var timeReport = TimeReport.GetCurrentTimeReport();
            ParseAirUnitLosses(unit);

            // Without a killer, the report carries an empty killer callsign and null killer
            // parameters.
            var lossReport = new AirUnitLossReport(
                timeReport,
                NullChecks.IsNotNull(aded.killer) ? 
                    aded.killer.callsign : "",
                aded.loss.airUnitParameters,
                NullChecks.IsNotNull(aded.killer) ? 
                    aded.killer.parameters : null,
                aded.loss.caller, 
                aded.killingCmdr);

            airLossReports.Add(lossReport);
        }

        private void PlatoonDeathHandler(PlatoonCore plt,
            PlatoonDeathEventData pded)
        {
            // ignore death by service removal or flee/retreat
            if (pded.eolState != ePltEOLState.Destroyed)
                return;

            // Only destroyed platoons reach here. This handler adds a report but leaves the
            // tallies alone; those are fed by the unit and soldier removal handlers.
            var timeReport = TimeReport.GetCurrentTimeReport();
            // if the platoon was a slave platoon, then the coyote core 
            // object has the actual parameters
            var lost_pltParams = pded.loss.isSlave ?
                pded.loss.coyLeaderParameters : pded.loss.platoon.parameters;

            // With no killer, the report keeps an empty killer callsign and no killer parameters.
            if (NullChecks.isNull(pded.killer))
            {
                var lprt = new LossReport(timeReport,
                    pded.loss.callsign, "",
                    lost_pltParams, null,
                    pded.loss.commander,
                    pded.killingCmdr,
                    NullChecks.IsNotNull(pded.killer) ?
                        pded.killer.stack : null);

                // The slave flag comes from the platoon passed to the event, not from the event
                // data.
                lprt.isSlave = plt.isSlave;
                pltLossReports.Add(lprt);

                return;
            }

            // A killer that is a slave platoon is credited with its leader's parameters, matching
            // the rule used for the lost platoon.
            var killer_pltParams = pded.killer.isSlave ?
                pded.killer.coyLeaderParameters : pded.killer.parameters;

            var lossReport = new LossReport(
                timeReport,
                pded.loss.callsign,
                pded.killer.callsign,
                lost_pltParams,
                killer_pltParams,
                pded.loss.commander,
                pded.killingCmdr,
                NullChecks.IsNotNull(pded.killer) ?
                    pded.killer.stack : null);

            lossReport.isSlave = plt.isSlave;
            pltLossReports.Add(lossReport);
        }

        private void UnitDeathHandler(UnitCore unit,
            UnitDeathEventData uded)
        {
            if (uded == null)
                return;

            var timeReport = TimeReport.GetCurrentTimeReport();
            // Tallies come first; the ally filter there only skips counting, and the report below
            // is still added.
            ParseUnitLosses(unit);

            if (NullChecks.isNull(uded.killer))
            {
                // Slave platoons report their leader's parameters, as in the platoon handler.
                var lost_pltParams = uded.loss.platoon.isSlave ?
                        uded.loss.platoon.coyLeaderParameters :
                        uded.loss.platoon.parameters;

                var lossRpt = new LossReport(
                    timeReport,
                    uded.loss.platoon.callsign, "",
                    lost_pltParams, null,
                    uded.loss.commander,
                    uded.killingCmdr,
                    null);

                unitLossReports.Add(lossRpt);
                return;
            }

            var lostParams = uded.loss.platoon.isSlave ?
                uded.loss.platoon.coyLeaderParameters : 
                    uded.loss.platoon.parameters;

            var killerParams = uded.killer.isSlave ?
                uded.killer.coyLeaderParameters : uded.killer.parameters;

            var lossReport = new LossReport(
                timeReport,
                uded.loss.platoon.callsign,
                uded.killer.callsign,
                lostParams,
                killerParams,
                uded.loss.commander,
                uded.killingCmdr,
                uded.killer.stack);

            unitLossReports.Add(lossReport);
        }

        /// <summary>
        /// Each soldier removed other than by service removal becomes one random casualty for the
        /// platoon's side; no report is kept.
        /// </summary>
        private void BoidDeathHandler(PlatoonCore plt, BoidCore boid,
            bool isServiceRemoval)
        {
            // ignore service removal
            if (isServiceRemoval)
                return;

            // The ally filter here checks the platoon's commander against the active player.
            if (!addAlliesToBlueLosses && plt.side == eSides.Blue &&
                plt.commander != GameQueries.activePlayer)
                return;

            AddCasualty(plt.side);
        }

        private void ParseAirUnitLosses(AirUnitCore unit)
        {
            if (!addAlliesToBlueLosses &&
                unit.caller.side == eSides.Blue &&
                unit.caller != GameQueries.activePlayer)
                return;

            // The side comes from the calling commander, so an aircraft lost by Blue counts toward
            // the Blue tallies.
            var currLosses = unit.caller.side == eSides.Blue ?
                blueLosses : redLosses;

            var sessionLosses = unit.caller.side == eSides.Blue ?
                blueSessionLosses : redSessionLosses;

            currLosses.airLost++;
            sessionLosses.airLost++;

            var crewCount =
                unit.airUnitParameters.crewCount;

            // Makes one casualty roll per crew member: a crew of 2 adds two rolls, and a zero or
            // negative count adds none.
            for (int i = 0; i < crewCount; i++)
                AddCasualty(unit.caller.side);
        }

        private void ParseUnitLosses(UnitCore unit)
        {
            // The filter reads the commander's side, while the tallies below use the unit's own
            // side.
            if (!addAlliesToBlueLosses && 
                unit.commander.side == eSides.Blue &&
                unit.commander != GameQueries.activePlayer)
                return;

            var currLosses = unit.side == eSides.Blue ? 
                blueLosses : redLosses;

            var sessionLosses = unit.side == eSides.Blue ?
                blueSessionLosses : redSessionLosses;

            // Platoon parameters decide the category: helicopter platoons count as helicopters,
            // and everything else as vehicles.
            if (unit.platoon.parameters.isHelicopter)
            {
                currLosses.heloLost++;
                sessionLosses.heloLost++;
            }
            else
            {
                currLosses.vehLost++;
                sessionLosses.vehLost++;
            }

            var crewCount =
                unit.platoon.parameters.unitParameters.crewCount;

            for (int i = 0; i < crewCount; i++)
                AddCasualty(unit.side);
        }

        /// <summary>
        /// Sorts one casualty into killed, missing or wounded for the given side, updating both the
        /// running and session tallies.
        /// </summary>
        private void AddCasualty(eSides side)
        {
            var currLosses = side == 
                eSides.Blue ? blueLosses : redLosses;

            var sessionLosses = side == eSides.Blue ?
                blueSessionLosses : redSessionLosses;

            // Uses two separate random draws: 25% are killed, then 5.5% of the remaining 75% go
            // missing, about 4.1% overall, and the other 70.9% or so are wounded. A crew of 4 thus
            // averages 1 killed, 0.17 missing and 2.84 wounded.
            if (UnityEngine.Random.value < 0.25f)
            {
                currLosses.kia++;
                sessionLosses.kia++;
            }
            else if (UnityEngine.Random.value < 0.055f)
            {
                currLosses.mia++;
                sessionLosses.mia++;
            }
            else
            {
                currLosses.wia++;
                sessionLosses.wia++;
            }
        }

        #endregion
    }

    /// <summary>
    /// Holds plain serializable counters for one side's losses.
    /// </summary>
    [Serializable]
    public class TotalLosses
    {
        public int kia;
        public int wia;
        public int mia;
        public int vehLost;
        public int heloLost;
        public int airLost;

        /// <summary>
        /// Adds the right tally into the left one in place and returns the left object, so a + b
        /// changes a, and the result is a itself.
        /// </summary>
        public static TotalLosses operator +
            (TotalLosses tallyA, TotalLosses tallyB)
        {
            tallyA.kia += tallyB.kia;
            tallyA.wia += tallyB.wia;
            tallyA.mia += tallyB.mia;
            tallyA.vehLost += tallyB.vehLost;
            tallyA.heloLost += tallyB.heloLost;
            tallyA.airLost += tallyB.airLost;

            return tallyA;
        }
    }

    public class LossReport
    {
        public PlatoonParameters lossParams;
        public Commander losingCmdr;
        public string lossCallsign;
        /// <summary>
        /// Not set by the constructor; the handlers fill it in after building the report.
        /// </summary>
        public bool isSlave;

        public PlatoonParameters killerParams;
        public Commander killingCmdr;
        public StackBase killerStack;
        public string killerCallsign;

        public TimeReport time;

        public LossReport(TimeReport time,
            string lossCallsign, string killerCallsign,
            PlatoonParameters lostUnitPltParams, 
            PlatoonParameters killerParams,
            Commander losingCmdr,
            Commander killingCmdr,
            StackBase killerStack = null)
        {
            this.time = time;
            this.lossCallsign = lossCallsign;
            this.lossParams = lostUnitPltParams;
            this.losingCmdr = losingCmdr;
            this.killerCallsign = killerCallsign;
            this.killerParams = killerParams;
            this.killingCmdr = killingCmdr;
            this.killerStack = killerStack;
        }
    }

    /// <summary>
    /// Works like LossReport for aircraft, but holds air-unit parameters for the loss and has no
    /// loss callsign.
    /// </summary>
    public class AirUnitLossReport
    {
        public AirUnitParameters lossParams;
        public Commander losingCmdr;

        public PlatoonParameters killerParams;
        public Commander killingCmdr;
        public string killerCallsign;

        public TimeReport time;

        public AirUnitLossReport(TimeReport time,
            string killerCallsign,
            AirUnitParameters lostUnitPltParams,
            PlatoonParameters killerParams,
            Commander losingCmdr,
            Commander killingCmdr)
        {
            this.time = time;
            this.killerCallsign = killerCallsign;
            this.lossParams = lostUnitPltParams;
            this.killerParams = killerParams;
            this.losingCmdr = losingCmdr;
            this.killingCmdr = killingCmdr;
        }
    }
}
