/*
 * Drives a platoon's floating name label. OnEnable fills the name and secondary text from the
 * platoon parameters in one of three ways: mechanized, carrier, or neither. It then subscribes to
 * boid add and remove events for mechanized platoons, or to mode changes for carriers. Each frame,
 * Update recolors the texts and sets the canvas group alpha to 1 or 0, depending on identification
 * and whether names are wanted. The boid counter and the squad-text strikethrough are refreshed on
 * each relevant boid event and once more two frames after enable.
 */
#region Using Directives

using UnityEngine;
using UnityEngine.UI;

using System.Collections;

using TMPro;

using meldefen.Regiments.UserActions;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Platoons.Modules;
using meldefen.Regiments.Units;
using meldefen.Regiments.Dismounts;
using meldefen.Localization;
#endregion

namespace meldefen.Regiments.GUI.WorldGUI
{
	public class PltLabelNames : WorldUIModulePlatoonLinked {
		[SerializeField] RectTransform labelTr;
		[SerializeField] L10NTextReplacer nameTR;
		[SerializeField] L10NTextReplacer squadTR;
		[SerializeField] TextMeshProUGUI	nameText;
		[SerializeField] TextMeshProUGUI	squadText;
		[SerializeField] TextMeshProUGUI	boidCountText;
		
		public Color selectedColor;
		public Color boidCountTint;
		public bool shouldDisplay { get; protected set; }
		public bool isVisible { get; protected set; }

		/// <summary>
		/// Cached in OnEnable and read again in OnDisable, so the handlers removed are the ones
		/// that were added.
		/// </summary>
		bool isMech;
		bool isCarrier;

		public CanvasGroup canvasGroup;
		protected override void OnEnable() {
			base.OnEnable();

			UnitDescription customDescription = platoon.parameters.description;
			
			isMech		= platoon.parameters.isMechanized;
			isCarrier 	= platoon.parameters.isCarrier;

			nameTR.SetID(customDescription.GetPltLabelName());

			// Mechanized: slave platoons hide the secondary text. Companies show the company
			// label, and other platoons show their infantry IDs.
			if (isMech) {
				squadText.gameObject.SetActiveLazy(!platoon.isSlave);
				if (platoon.isCompany) {
					squadTR.SetID("LS_Company");
				} else {
					squadTR.SetID(platoon.parameters.infLocIDs);
				}
			} else if (isCarrier) {
				var carriedPlat = platoon.parameters.carryPlt;
				squadText.gameObject.SetActiveLazy(true);
				// Carriers show the carried platoon in brackets: its squad rig ID if it is
				// dismounts only, otherwise its short description ID.
				squadTR.SetID("[", (carriedPlat.isOnlyDismounts ? carriedPlat.squadRig.locID : carriedPlat.description.GetGameShortLocID()), "]");
				platoon.events.ModeChanged += ModeChangeHandler;
			} else {
				squadText.gameObject.SetActiveLazy(false);
			}

			if (isMech) {
				boidCountText.enabled = !platoon.isSlave;
				// The counter is first filled by the coroutine, two frames later, not here.
				StartCoroutine(DelayedCounterUpdate());
				PlatoonEvents.BoidRemoved 	+= BoidRemovedHandler;
				PlatoonEvents.BoidAdded 	+= BoidAddedHandler;
			} else {
				boidCountText.enabled = false;
				boidCountText.text = "";
			}

			// Lifts the label 25 units for dismount-only platoons and resets it to 0 for others,
			// keeping x.
			labelTr.anchoredPosition = labelTr.anchoredPosition.CopySetY( platoon.parameters.isOnlyDismounts ? 25f : 0f);
		}

		void OnDisable() {
			if (isMech) {
				PlatoonEvents.BoidRemoved 	-= BoidRemovedHandler;
				PlatoonEvents.BoidAdded 	-= BoidAddedHandler;
			} else if (isCarrier) {
				platoon.events.ModeChanged -= ModeChangeHandler;
			}
		}

		protected void Update() {
			AdjustColor();

			bool showAllNames = SettingsManager.active.gameSettings.ShowUnitNames;
			bool showNamesTemp = KeyCodeExtensions.IsHeld(SettingsManager.active.controlsSettings.Keys_ShiftMod);
			// A selected platoon counts as focused even while input is disabled.
			bool isFocused = (!InputStateController.active.isInputDisabled && platoon.IsFocused(false)) || platoon.isSelected;
			isVisible = platoon.isIdentified || GLOBALOVERRIDES.ALL_PRESENTATIONS_VISIBLE;
			// Identification (or the global override) is required first; after that, any one of
			// the setting, the held modifier key or focus shows the name. Only alpha changes, so
			// the object stays active and Update keeps running.
			shouldDisplay = (isVisible && (showAllNames || showNamesTemp || isFocused));

			canvasGroup.alpha = shouldDisplay ? 1 : 0;
		}

		IEnumerator DelayedCounterUpdate() {
			yield return null;
			yield return null;
			UpdateCounter();
		}

		/// <summary>
		/// All three colors start from selectedColor: desaturated when retreating, brightened by
		/// 1.1 when hovered but not selected. Example: slave platoon, alpha 1, Standard mode: the
		/// squad alpha becomes 0.75, then 0.75/3 = 0.25. The boid count reuses that 0.25, so the
		/// slave dimming reaches it too.
		/// </summary>
		void AdjustColor() {
			Color nameColor;
			Color squadColor;
			Color boidCountColor;

			if (platoon.isRetreating) {
				nameColor 			= selectedColor._AdjHSV(1, 0.15f, 0.6f);
				squadColor 			= selectedColor._AdjHSV(1, 0.15f, 0.6f);
				boidCountColor 		= selectedColor._AdjHSV(1, 0.15f, 0.6f);
			} else if (platoon.IsFocused(true) && !platoon.isSelected) {
				nameColor 			= selectedColor * 1.1f;
				squadColor 			= selectedColor * 1.1f;
				boidCountColor 		= selectedColor * 1.1f;
			} else {
				nameColor 			= selectedColor;
				squadColor 			= selectedColor;
				boidCountColor 		= selectedColor;
			}

			if (platoon.isSlave) {
				nameColor 			= nameColor._SwitchAlpha(nameColor.a * 0.75f);
				squadColor 			= squadColor._SwitchAlpha(squadColor.a * 0.75f);
			}

			// Only Special mode keeps the squad text at full alpha; every other mode shows it at a
			// third.
			float squadAlphaMult 	= platoon.mode.currentMode == ePltMode.Special ? squadColor.a : squadColor.a / 3f;
			squadColor 				= squadColor._SwitchAlpha(squadAlphaMult);
			boidCountColor 			= boidCountColor._SwitchAlpha(squadAlphaMult);

			nameText.color 			= nameColor;
			squadText.color 		= squadColor;
			boidCountText.color 	= (boidCountColor * boidCountTint);
		}

		/// <summary>
		/// Counts boids of this platoon, or of a slave platoon when this label belongs to a
		/// company.
		/// </summary>
		void BoidAddedHandler(PlatoonCore plt, BoidCore boid) {
			if (platoon != plt) {
				if (platoon.isCompany && platoon.leaderModule.slavePlts.Contains(plt)) {
					// not skipped
				} else {
					return;
				}
			}
			UpdateCounter();
		}
		void BoidRemovedHandler(PlatoonCore plt, BoidCore boid, bool isServiceRemoval) {
			if (platoon != plt) {
				if (platoon.isCompany && platoon.leaderModule.slavePlts.Contains(plt)) {
					// not skipped
				} else {
					return;
				}
			}

			UpdateCounter();
		}

		/// <summary>
		/// Hides the bracketed carried-platoon text once the carrier retreats; the next OnEnable
		/// shows it again.
		/// </summary>
		void ModeChangeHandler(ePltMode mode) {
			if (isCarrier && mode == ePltMode.Retreat) {
				squadText.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Companies show the whole company's count. A count of zero strikes through the squad
		/// text.
		/// </summary>
		void UpdateCounter() {
			int boidNo = platoon.isCompany ? platoon.leaderModule.coyBoidCount : platoon.dismounts.aliveBoidCount;
			boidCountText.text = "" + boidNo;
			if (boidNo == 0) {
				squadText.fontStyle = FontStyles.Strikethrough;
			} else {
				squadText.fontStyle = FontStyles.Normal;
			}
		}
	}
}
