/*
 * Tracks a platoon's suppression from 0 to maxSupressionLevel and moves it between Calm,
 * Suppressed and Panic. Init adds two thresholds to a FloatTransition, at 75 and 225, whose
 * callbacks swap modifier affects and post messages as the value crosses them in either direction.
 * Init also starts a once-per-second regeneration coroutine and subscribes to unit removal.
 * Incoming suppression is divided by a resistance value, scaled by a global setting, added and
 * clamped, while Update holds a floor when maxSupState is Suppressed or Panic.
 */
using System.Collections;
using meldefen.Regiments.Audio;
using JetBrains.Annotations;
using UnityEngine;

namespace meldefen.Regiments.Platoons
{
	public class PlatoonSuppression : PlatoonBaseClass
	{
		public eSupressionState maxSupState;
		/// <summary>
		/// A level of 150 gives 0.5.
		/// </summary>
		public float relativeSuppression => suppressionLevel.value / maxSupressionLevel;
		public float actualSupression => suppressionLevel.value;
		public eSupressionState currentState { get; private set; }
		protected FloatTransition suppressionLevel;
		
		/// <summary>
		/// The regeneration coroutine applies these once per second.
		/// </summary>
		protected const float calmRegenPerSecond = 20f;
		protected const float combatRegenPerSecond = 0.5f;
		
		protected const float supressionFrac = .25f;
		protected const float panicFrac = .75f;
		
		public const float maxSupressionLevel = 300f;

		protected override void Awake()
		{
			base.Awake();

			currentState = eSupressionState.Calm;
			suppressionLevel = new FloatTransition(0f);
		}
		
		/// <summary>
		/// Задает максимальное состояние подавления и пороги переходов между состояниями.
		/// </summary>
		public void Init(eSupressionState maxSup)
		{
			// Must follow Awake, which creates the FloatTransition the levels are added to.
			maxSupState = maxSup;
			suppressionLevel.AddLevel(maxSupressionLevel * supressionFrac,
				CalmToSupressed, SupressedToCalm);
			suppressionLevel.AddLevel(maxSupressionLevel * panicFrac,
				SupressedToPanic, PanicToSupressed);

			StartCoroutine(SupressionRegeneration());
			
			// Removed again in OnDisable.
			PlatoonEvents.UnitRemoved += UnitDeathHandler;
		}

		private void OnDisable()
		{
			PlatoonEvents.UnitRemoved -= UnitDeathHandler;
		}

		void Update()
		{
			float midSupValue = 125f;
			float maxSupValue = 275f;

			// A platoon capped at Suppressed is held at 125 or more, inside the Suppressed band;
			// one capped at Panic is held at 275, above the 225 panic threshold.
			if (maxSupState == eSupressionState.Supressed && suppressionLevel.value <= midSupValue)
			{
				suppressionLevel.SetNewValue(midSupValue);
			}
			else if (maxSupState == eSupressionState.Panic && suppressionLevel.value <= maxSupValue)
			{
				suppressionLevel.SetNewValue(maxSupValue);
			}
		}

		private void UnitDeathHandler([CanBeNull] Units.UnitCore unit, [CanBeNull] UnitDeathEventData uded)
		{
			// Removal events without death data are ignored, as are deaths in other platoons.
			if (uded == null) { return; }
			//Проверяем, принадлежал ли погибший юнит этому платуну.
			if (uded.loss.platoon != platoon) { return; }

			// Each lost unit adds 45 before resistance and global scaling, more than half the 75
			// needed for Suppressed at resistance 1.
			ReceiveSuppression(45f);
		}
		
		/// <summary>
		/// The int argument from the FloatTransition callback is not read here or in the other
		/// transitions.
		/// </summary>
		private void CalmToSupressed(int uselessIndex)
		{
			// Affects are enabled with infinite duration, so only the opposite transition removes
			// them.
			modifiers.EnableAffect(eAffectType.Affect_Suppression, float.PositiveInfinity);
			PltStatusMessagesManager.active.AddMessage(platoon, eStatusMessageType.Negative,
				"LS_FloatingMessage_Suppressed");
			currentState = eSupressionState.Supressed;
		}

		/// <summary>
		/// Panic replaces the Suppression affect instead of stacking on it, and the voice report
		/// plays only on entering Panic.
		/// </summary>
		private void SupressedToPanic(int uselessIndex)
		{
			modifiers.DisableAffect(eAffectType.Affect_Suppression);
			modifiers.EnableAffect(eAffectType.Affect_Panic, float.PositiveInfinity);
			VoiceReportsManager.active.AddVoiceReport(eVoiceReportTypes.Panic, commander, platoon.voiceNationality);
			PltStatusMessagesManager.active.AddMessage(platoon, eStatusMessageType.Negative,
				"LS_FloatingMessage_Panic");
			currentState = eSupressionState.Panic;
		}

		private void PanicToSupressed(int uselessIndex)
		{
			modifiers.DisableAffect(eAffectType.Affect_Panic);
			modifiers.EnableAffect(eAffectType.Affect_Suppression, float.PositiveInfinity);
			currentState = eSupressionState.Supressed;
		}

		private void SupressedToCalm(int uselessIndex)
		{
			modifiers.DisableAffect(eAffectType.Affect_Suppression);
			currentState = eSupressionState.Calm;
		}
		
		private IEnumerator SupressionRegeneration()
		{
			var wfs = new WaitForSeconds(1f);
			while (true)
			{
				yield return wfs;

				float regenRate = 0f;
				
				// Calm regeneration needs no combat and no indirect fire, while the combat rate
				// always applies plus any CombatSuppressionRegen above 1: in combat with a
				// modifier of 1.5 that is 0.5 + 0.5 = 1 per second, out of combat 21.
				if (!status.IsInCombat && !status.underIndirectFireStatus.isActive)
				{
					regenRate += calmRegenPerSecond;
				}
				
				regenRate += combatRegenPerSecond + Mathf.Max(0f,
						modifiers.GetModifierValue(eModifierType.CombatSuppressionRegen) - 1f);

				if (GLOBALOVERRIDES.RAMBO_MODE && platoon.isPlayerPlatoon)
				{
					regenRate += calmRegenPerSecond;
				}
				
				ReduceSuppression(regenRate);
			}
		}

		/// <summary>
		/// Снижает подавление платуна.
		/// </summary>
		public void ReduceSuppression(float value)
		{
			// Floors at zero; the upper bound is not needed when reducing.
			float newSup = Mathf.Max(0f, suppressionLevel.value - value);
			suppressionLevel.SetNewValue(newSup);
		}
		
		public void ReceiveSuppression(float value)
		{
			value /= GetResistance();
			value *= GLOBALOVERRIDES.SUPPRESS_MOD;
			SetSuppression(suppressionLevel.value + value);
			// Direct fire registers only above 10 after scaling, with a tenth of the amount: 40
			// activates the status with 4.
			if (value > 10f) //Чтобы одиночные выстрелы из ствола не вызвали бы эффекта.
			{
				status.underFireStatus.Activate(value * 0.1f);
			}
		}
		
		public void SetSuppression(float value)
		{
			// Clamped to 0–300 so the thresholds and relativeSuppression stay in range.
			float newSup = Mathf.Clamp(value, 0, maxSupressionLevel);
			suppressionLevel.SetNewValue(newSup);
		}
		
		public void ReceiveAreaSuppression(AreaDamage areaDamage, Vector3 impactPoint)
		{
			// The suppression amount falls off with the horizontal distance from the impact point to
			// the platoon.
			float falloff = areaDamage.parameters.GetSuppressFalloffMod((impactPoint).XZDistTo(positionXZ));
			// Base suppression times the distance falloff, then the same resistance and global
			// scaling as direct hits.
			float supAmount = areaDamage.parameters.suppressionValue * falloff;
			
			supAmount /= GetResistance();
			supAmount *= GLOBALOVERRIDES.SUPPRESS_MOD;
			SetSuppression(suppressionLevel.value + supAmount);
			// Indirect fire registers above 5, half the direct-fire threshold.
			if ( supAmount > 5f )
			{
				status.underIndirectFireStatus.Activate(supAmount * 0.1f);
			}
		}

		private float GetResistance()
		{
			float value = modifiers.GetModifierValue(eModifierType.SuppressionResistance);

			// Companies add 0.15 and other platoons of four or more units add 0.1; mechanized ones
			// then scale by 1 to 1.5 as damageResistance goes from 1.25 to 2.25, and helicopters
			// lose 0.2, or 0.4 under high lethality. A mechanized four-unit platoon with modifier
			// 1 and damageResistance 1.75 gets 1.1 × 1.25 = 1.375.
			if (platoon.isCompany) //company resits more per default
			{
				value += 0.15f; //PARAMETER/SUP_RESIST
			}
			else if (platoon.unitCount >= 4) //platoon resists a bit more per default
			{
				value += 0.1f; //PARAMETER/SUP_RESIST
			}
			
			if (parameters.isMechanized) //armored platoons are more resistance
			{
				value *= Mathf.Lerp(1, 1.5f, parameters.squadRig.damageResistance - 1.25f); //PARAMETER/SUP_RESIST
			}

			if (parameters.isHelicopter)
			{
				value += -0.20f * (GameQueries.advRules.HighLethality ? 2f : 1f);
			}

			return value;
		}
	}
}
