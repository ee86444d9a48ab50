/*
 * Refills a platoon's health, ammo and, for mechanized platoons, dismount health while it stands
 * in a refit zone. A coroutine finds the containing zone every half second and caches its speed
 * modifier combined with the platoon's RefitSpeed modifier. Update runs Idle, Prepare and Refit
 * states, waiting on a persistent timer of timeBeforeRefit before restoring anything. Leaving the
 * zone, coming under direct fire, attacking or moving at speed 1 or more sends the platoon back to
 * Idle.
 */
using System.Collections;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.Platoons
{
	public class PlatoonRefit : PlatoonBaseClass
	{
		public bool isInRefitZone { get; protected set; }
		
		private RefitZone refitZone;
		private MBTimer timer;
		
		public const float timeBeforeRefit = 10f;

		private eState state;
		private enum eState
		{
			Idle,
			Prepare,
			Refit
		}
		
		private float maxRefitMod;

		/// <summary>
		/// The defaults of 1 require full health and ammo; the dismount count is checked against
		/// the same health threshold.
		/// </summary>
		public bool IsRefitComplete(float hpVal01 = 1f, float ammoVal01 = 1f)
		{
			if (platoon.health.relativeHPToSurvivors < hpVal01) { return false; }
			if (platoon.ammo.ammo01 < ammoVal01) { return false; }
			if (parameters.isMechanized)
			{
				if (dismounts.relativeBoidCount < hpVal01) { return false; }
			}

			return true;
		}
		
		public bool isRefitting => state == eState.Refit;
		public bool isRefitCapable => state == eState.Refit || state == eState.Prepare;

		private void Start()
		{
			StartCoroutine(ZoneUpdateCoroutine());
			timer = TimerManager.active.GetPersistentTimer(timeBeforeRefit, "pltrefit");
			timer.Stop();
		}
		
		private void OnDisable()
		{
			TimerManager.active.RemovePersistentTimer(timer);
		}
		
		void Update()
		{
			switch (state)
			{
				case eState.Idle:
					if (IsRefitAllowed() && !IsRefitComplete())
					{
						timer.Start();
						state = eState.Prepare;
					}
					break;
				
				// The timer scale never drops below 1 from the zone and is quartered under
				// indirect fire: a combined modifier of 2 gives scale 2, or 0.5 under indirect
				// fire.
				case eState.Prepare:
					//Mathf.Max(1f, maxRefitMod) именно так, потому что мы не хотим стоять 1 час просто потому
					//что это за какой-то фарсовый зоны
					
					timer.scale = Mathf.Max(1f, maxRefitMod) * (platoon.status.underIndirectFireStatus.isActive ? 0.25f : 1f); 
					if (!IsRefitAllowed())
					{
						timer.Stop();
						state = eState.Idle;
					}
					else if (timer.isDone)
					{
						// Restoring starts on the next frame.
						state = eState.Refit;
					}
					break;
				
				case eState.Refit:
					if (!IsRefitAllowed())
					{
						state = eState.Idle;
					}
					else
					{
						RefitStep();
						if (IsRefitComplete())
						{
							// Back to Idle, which starts a new wait only when something drops
							// below full again.
							state = eState.Idle;
						}
						
					}
					break;
			}
			
		}

		private bool IsRefitAllowed()
		{
			return (refitZone != null && isInRefitZone && !status.underFireStatus.isActive && !status.attackingStatus.isActive && movement.mover.actualSpeed < 1);
		}

		private void RefitStep()
		{
			refitZone.OnRefitStep(platoon,
				Time.deltaTime, out _, out float hpRatio, out float ammoRatio);

			// The zone's per-frame ratios are multiplied by maxRefitMod, so a faster zone or
			// modifier restores more per frame.
			ammo.RestoreAmmo01(ammoRatio * maxRefitMod);
			health.RestoreHealth01(hpRatio * maxRefitMod);	
			
			if (parameters.isMechanized)
			{
				dismounts.dismDmg.RestoreHealth(hpRatio * 50 * maxRefitMod); //PARAMETER/REFIT
			}
		}
		
		private IEnumerator ZoneUpdateCoroutine()
		{
			var wfs = new WaitForSeconds(.5f);
			while (true)
			{
				refitZone = ZoneManager.active.refitZones.FindContainingZone(platoon);
				isInRefitZone = refitZone != null;
				if (isInRefitZone)
				{
					maxRefitMod = refitZone.refitSpeedModifier;
					maxRefitMod *= modifiers.GetModifierValue(eModifierType.RefitSpeed);
				}
				else
				{
					// Zero outside a zone, so a refit step would restore nothing.
					maxRefitMod = 0;
				}

				yield return wfs;
			}
		}
		
		private void OnDrawGizmos()
		{
			int i = 0;
			GizmoText.DrawText($"IsInZone: {isInRefitZone}", positionXZ, Color.cyan, order: i++ * 10);
			GizmoText.DrawText($"State: {state.ToString()}", positionXZ, Color.cyan, order: i++ * 10);
		}
	}
}
