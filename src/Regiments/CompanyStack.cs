using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using meldefen.Regiments.Platoons.Modules;
using meldefen.Regiments;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;
using meldefen.Regiments.SaveStates;



namespace meldefen.Regiments
{
	/// <summary>
	/// Stack whose article is a company: one leader platoon plus slave platoons drawn from the same
	/// stack and tracked together.
	/// </summary>
	public class CompanyStack : StackBase
	{
		public PlatoonCoyLeaderModule coyModule { get; protected set; }
		public List<PlatoonCore> slaves { get; protected set; }
		/// <summary>
		/// While a company is active, its units count in full: stack reserve, leader platoon and
		/// every slave listed by the leader module.
		/// </summary>
		public override int remainingTotalUnits => remainingStackUnits + (!isPltActive ? 0 : 
			platoon.unitCount + coyModule.slavePlts.Sum(s => s.platoon.unitCount));

		public override int currentSize
		{
			get
			{
				if (!isLimited) return maxSize;
				return Mathf.Min(remainingStackUnits, maxSize);
			}
		}
		/// <summary>
		/// A company's size is the total unit count across all its platoons, not the single-platoon
		/// maximum used by the base class.
		/// </summary>
		public override int maxSize { get => pltArticle.platoonParameters.totalUnitCount; }
		// constructor

		/// <summary>
		/// Constructor.
		/// Do not call to restore stack state. Use Init() after constructor instead.
		/// </summary>
		/// <param name="indexInTF">This Stack's index within originating TaskForce. Used for generating callsigns.</param>
		/// <param name="pltArticle">Platoon article with parameters and overrides</param>
		public CompanyStack(int indexInTF, PlatoonArticle pltArticle, TaskForce taskForce)
		{
			Construct(indexInTF, pltArticle, taskForce);
		}
		//------------------------------------/
		//           Public methods           /
		//------------------------------------/
		public void SetActivePlatoons(PlatoonCore activePlt, List<PlatoonCore> slaves)
		{
			// Slaves are held by reference, so the list passed in is the one later trimmed as
			// slaves are removed.
			isPltActive = true;
			platoon = activePlt;
			coyModule = activePlt.leaderModule;
			this.slaves = slaves;
		}
		// External Callbacks
		/// <summary>
		/// In this order: check validity of platoon (return if invalid), rebuild ammo, reset tac nums and processing remaining units.
		/// Check removal to only trigger on last catch!
		/// </summary>
		/// <param name="plt"></param>
		/// <param name="eolState"></param>
		public override void ProcessPlatoonRemoval(PlatoonCore plt, ePltEOLState eolState)
		{
			// don't bother being reactive to platoons that aren't from this artcile
			if (plt.stack != this) return;

			// set death callsign back in place again
			int casualties = Mathf.Max(0, plt.maxUnitCount - plt.unitCount);
			// Casualties advance the callsign counter; the modulo keeps it below 99 and the floor
			// of 1 stops it landing on zero. Example: counter 97 plus 3 casualties gives 100 % 99
			// = 1.
			tacNumCounter = Mathf.Max(1, (tacNumCounter + casualties) % 99);

			ammo01 = 1;
			 
			// Slave removal only returns units and never blocks the stack or changes its
			// experience; only the leader's removal ends the company.
			if (plt.isSlave)
			{
				slaves.Remove(plt);
				switch (eolState)
				{
					// no block on retreat for slave
					case ePltEOLState.Retreated:
						// if limited stack, give units back
						if (isLimited)
						{
							remainingStackUnits += plt.unitCount; // removed platoons may not be deleted, that's why we done this explicitly
						}
						break;

					case ePltEOLState.Undeployed:
						// if limited stack, give units back
						if (isLimited)
						{
							remainingStackUnits += plt.unitCount; // removed platoons may not be deleted, that's why we done this explicitly
						}
						break;
				}
				return;
			}else
            {
				// From here the company is no longer active, so remainingTotalUnits drops to the
				// reserve count alone.
				isPltActive = false;
				platoon = null;

				switch (eolState)
				{
					case ePltEOLState.Undeployed:
						blockTimer.ForceFinish();
						this.stackXPLevel = NullChecks.isNotNull(plt) ? plt.experience.XPLevel : this.initXPLevel;

						// if limited stack, give units back
						if (isLimited)
						{
							remainingStackUnits += plt.unitCount; // removed platoons may not be deleted, that's why we done this explicitly
						}

						break;

					case ePltEOLState.Removed:
						blockTimer.ForceFinish();
						this.stackXPLevel = NullChecks.isNotNull(plt) ? plt.experience.XPLevel : this.initXPLevel;
						// for stuff that's not removed on TOV or intentionally killed, they are freebies (e.g. gas or transports dying)
						break;

					case ePltEOLState.Retreated:
						blockTimer.Start(retreatBlock * taskForce.commander.repairTimeMult);
						this.stackXPLevel = plt.experience.XPLevel;

						// if limited stack, give units back
						if (isLimited)
						{
							remainingStackUnits += plt.unitCount; // removed platoons may not be deleted, that's why we done this explicitly
						}
						break;

					case ePltEOLState.Destroyed:
						// Loss cooldown scales with price: price 100 gives Lerp(60,120,0.5) = 90
						// seconds before the commander multiplier. Lerp clamps, so prices of 200
						// and above all give 120.
						blockTimer.Start(Mathf.Lerp(deathBlockMin, deathBlockMax, price / 200f) * taskForce.commander.repairTimeMult);
						
						// An empty reserve resets veterancy to Regular; otherwise the rebuilt
						// stack keeps one level below the lost one, clamped to 0..3.
						if (remainingStackUnits == 0)
						{
							this.stackXPLevel = eVeterancy.Regular;
						}
						else
						{
							this.stackXPLevel = (eVeterancy)Mathf.Clamp((int)plt.experience.XPLevel - 1, 0, 3);
						}
						break;
				}
            }
		}

		protected override void UnitRemovedHandler(UnitCore victim, UnitDeathEventData uded)
		{
			if (uded == null) return;
			if (victim.platoon.stack == this)
			{
				unitsLost++;
            }
            else
            {
				// add kill record if possible
				if (NullChecks.isNotNull(uded.killer))
                {
					// Kills count only when the killer is the active leader or a live slave of
					// this company.
					if (uded.killer == platoon || (slaves != null && slaves.Exists((s) => NullChecks.isNotNull(s) && s == uded.killer)))
                    {
						KillRecord r = killRecords.Find((r) => r.plt == victim.platoon.parameters);
						if(r == null)
						{
							r = new KillRecord() { plt = victim.platoon.parameters, count = 0 };
							killRecords.Add(r);
						}
						r.count++;
					}

				}

			}
		}
	}
}
