/*
 * Debug panel that edits global overrides live and offers cheat buttons for the active player plus
 * the session-ending shortcuts. F2, read on key release, toggles it; the music and time-scale
 * panels read the same key. On each OnGUI call it draws a label, then a toggle or slider for each
 * override, and assigns the result straight back to GLOBALOVERRIDES.active.
 */
using System;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
	public class OverridesUserAction : DebugUserAction
	{
		protected override void Start()
		{
			base.Start();
			this.gui = new IMGUIDrawer(75f, 50f, 200f);
		}

		protected override void SceneUpdate()
		{
			base.SceneUpdate();
			if (!isAllowed)
			{
				return;
			}
			if (Input.GetKeyUp(KeyCode.F2))
			{
				this.showInfo = !this.showInfo;
			}
		}

		private void OnGUI()
		{
			// Drawing is gated only by showInfo, which the key handler can switch on only after
			// the debug check.
			if (!this.showInfo)
			{
				return;
			}
			this.gui.StartPanel();
			this.gui.DrawString("UnitInvulnerability: ", true, false);
			GLOBALOVERRIDES.active.UnitInvulnerability = this.gui.DrawToggle(GLOBALOVERRIDES.active.UnitInvulnerability, false, true);
			this.gui.DrawString("RamboMode: ", true, false);
			GLOBALOVERRIDES.active.RamboMode = this.gui.DrawToggle(GLOBALOVERRIDES.active.RamboMode, false, true);
			this.gui.DrawString("SeeAllPresentations: ", true, false);
			GLOBALOVERRIDES.active.SeeAllPresentations = this.gui.DrawToggle(GLOBALOVERRIDES.active.SeeAllPresentations, false, true);
			this.gui.DrawString("AllowEnemySelection: ", true, false);
			GLOBALOVERRIDES.active.AllowEnemySelection = this.gui.DrawToggle(GLOBALOVERRIDES.active.AllowEnemySelection, false, true);
			this.gui.DrawString("Is NBC: ", true, false);
			GLOBALOVERRIDES.active.isNBC = this.gui.DrawToggle(GLOBALOVERRIDES.active.isNBC, false, true);
			this.gui.DrawString("No Trenches: ", true, false);
			GLOBALOVERRIDES.active.NoEntrench = this.gui.DrawToggle(GLOBALOVERRIDES.active.NoEntrench, false, true);
			this.gui.DrawString("All Can Entrench: ", true, false);
			GLOBALOVERRIDES.active.EveryoneCanEntrench = this.gui.DrawToggle(GLOBALOVERRIDES.active.EveryoneCanEntrench, false, true);
			this.gui.DrawString("DisableTurretScan: ", true, false);
			GLOBALOVERRIDES.active.DisableTurretScan = this.gui.DrawToggle(GLOBALOVERRIDES.active.DisableTurretScan, false, true);
			this.gui.DrawString("Random Aimtime: ", true, false);
			GLOBALOVERRIDES.active.RandomAimTime = this.gui.DrawToggle(GLOBALOVERRIDES.active.RandomAimTime, false, true);
			this.gui.DrawString("Camera Speed: ", false, true);
			// The slider takes the override field by ref, so dragging writes the camera speed
			// modifier directly, over a 0.05 to 1 range.
			this.gui.DrawSlider(ref GLOBALOVERRIDES.active.CamSpeedMod, 0.05f, 1f);
			// The button is drawn every call. The slot opens only on a click while the shop still
			// reports a closed slot available, because && checks the shop only after a click.
			if (this.gui.DrawButton("Make TF Available", true, true) && GameQueries.activePlayer.tfShop.areClosedSlotsAvailable)
			{
				GameQueries.activePlayer.tfShop.OpenTFSlot();
			}
			if (this.gui.DrawButton("Add 10 TA Points", true, true))
			{
				// Each click adds a fixed amount: 10 TA points here, 100 deployment points below.
				GameQueries.activePlayer.TAPoints.AddTP(10f);
			}
			if (this.gui.DrawButton("Add 100 DPs", true, true))
			{
				GameQueries.activePlayer.deploymentPoints.AddDPs(100f);
			}
			this.gui.DrawString("FreeTAs: ", true, false);
			GLOBALOVERRIDES.active.FreeTAs = this.gui.DrawToggle(GLOBALOVERRIDES.active.FreeTAs, false, true);
			this.gui.DrawString("InstantTAs: ", true, false);
			GLOBALOVERRIDES.active.InstantTAs = this.gui.DrawToggle(GLOBALOVERRIDES.active.InstantTAs, false, true);
			this.gui.DrawString("HidePauseMessage: ", true, false);
			GLOBALOVERRIDES.active.HidePauseMessage = this.gui.DrawToggle(GLOBALOVERRIDES.active.HidePauseMessage, false, true);
			this.gui.DrawString("DisableAttacks: ", true, false);
			GLOBALOVERRIDES.active.DisableAttacks = this.gui.DrawToggle(GLOBALOVERRIDES.active.DisableAttacks, false, true);
			this.gui.DrawString("DisableAirFlares: ", true, false);
			GLOBALOVERRIDES.active.DisableAirUnitFlares = this.gui.DrawToggle(GLOBALOVERRIDES.active.DisableAirUnitFlares, false, true);
			this.gui.DrawString("AccMod: ", false, true);
			// These combat modifiers share a 0.1 to 3 slider range.
			this.gui.DrawSlider(ref GLOBALOVERRIDES.active.AccMod, 0.1f, 3f);
			this.gui.DrawString("RangeMod: ", false, true);
			this.gui.DrawSlider(ref GLOBALOVERRIDES.active.RangeMod, 0.1f, 3f);
			this.gui.DrawString("ReloadTimeMod: ", false, true);
			this.gui.DrawSlider(ref GLOBALOVERRIDES.active.ReloadTimeMod, 0.1f, 3f);
			this.gui.DrawString("ArtyReloadTimeMod: ", false, true);
			this.gui.DrawSlider(ref GLOBALOVERRIDES.active.ArtyReloadTimeMod, 0.1f, 3f);
			this.gui.DrawString("SpeedMod: ", false, true);
			this.gui.DrawSlider(ref GLOBALOVERRIDES.active.SpeedMod, 0.1f, 3f);
			// These buttons call the same methods as the P shortcuts in EndSessionUserAction,
			// without the warfare-mode key check. Outside a warfare game mode the op-stage and
			// operation buttons do nothing, while End Session ends the session in any mode.
			if (this.gui.DrawButton("End Session (P)", true, true))
			{
				EndSessionUserAction.active.EndSession();
			}
			if (this.gui.DrawButton("End OpStage (Shift+P)", true, true))
			{
				EndSessionUserAction.active.EndOpStage();
			}
			if (this.gui.DrawButton("Win Operation (RAlt+P)", true, true))
			{
				EndSessionUserAction.active.EndOperation(true);
			}
			if (this.gui.DrawButton("Lose Operation (LAlt+P)", true, true))
			{
				EndSessionUserAction.active.EndOperation(false);
			}
			this.gui.FinalizePanel();
		}

		private IMGUIDrawer gui;

		private bool showInfo;
	}
}
