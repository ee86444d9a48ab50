/*
 * Base for event card assets: it holds localization keys, art, a positivity hint and delay
 * settings. It also defines the lifecycle hooks EarlyApply, Apply, CleanUp/OnPhaseFinish and the
 * validity checks that subclasses override.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Localization;
using meldefen.Regiments.SaveStates;

namespace meldefen.Regiments.GameModes
{
	public abstract class EventCardParametersBase : ScriptableObject
	{
		public string locIDkey;
		public string[] locReplacements;
		public Sprite image;

		[Range(-2, 2)]
		public float effectPositivity_Hint;

		public bool delayApplication;
		public FloatRange delay_Minutes = new FloatRange (0, 3);

		/// <summary>
		/// Key "X" gives "LS_EventCard_Name_X"; the two properties below follow the same pattern.
		/// </summary>
		public string headerLocID => "LS_EventCard_Name_" + locIDkey;
		public string descLocID => "LS_EventCard_Desc_" + locIDkey;
		public string flavourLocID => "LS_EventCard_Flavour_" + locIDkey;

		protected bool isFinalized;

		public virtual void EarlyApply(){

		}

		public virtual void Apply(){
			isFinalized = false;
		}

		/// <summary>
		/// Runs OnPhaseFinish once per Apply; repeated CleanUp calls do nothing until Apply clears
		/// the flag again.
		/// </summary>
		public virtual void CleanUp(){
			if(!isFinalized){
				OnPhaseFinish();
			}

			isFinalized = true;
		}

		protected virtual void OnPhaseFinish(){

		}

		public virtual bool IsValid(PhaseSaveState phaseSave, List<EventCardParametersBase> cardHand){
			return true;
		}

		public virtual bool IsValidIngame(){
			return true;
		}
	}
}
