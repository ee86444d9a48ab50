/*
 * Shared pieces for tutorial chains: a guaranteed wait helper, a target zone and a start zone, and
 * builders for the opening welcome steps and closing win/fail steps. A subclass calls
 * SpawnCommonZones before any step touches the zones. It builds its own steps and links them
 * between the welcome chain and the final chain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using meldefen.Regiments.GUI;

namespace meldefen.Regiments.MissionScript {
	public abstract class TutorialScriptChainBase : ScriptChainBase {
    	protected MissionTask followInstructionsTask;
    	
    	protected ZoneCore targetZone;
    	protected ZoneCore startZone;
    	
		/// <summary>
		/// Default wait is 3, and like the other waits here it passes true as WaitCondition's
		/// second argument.
		/// </summary>
		protected WaitCondition GetGuaranteedWait(float waitTime = 3f) {
			return new WaitCondition (waitTime, true);
		}

		/// <summary>
		/// Both zones start hidden at the origin; later steps move and relabel them as needed.
		/// </summary>
		protected virtual void SpawnCommonZones() {
			targetZone = MakeLabelZone ("", Color.green, Vector3.zero, 50, false);
			HideZone (targetZone);
			startZone = MakeStartingZone (eSides.Blue, Vector3.zero, 100);
			HideZone (startZone);
		}

		/// <summary>
		/// Blocks controls and waits 1 before the visible welcome. The second step adds the
		/// tutorial mission task and shows the given welcome text.
		/// </summary>
		protected virtual ChainStep MakeWelcomeChain(ChainStep nextStep, string welcomeLocID) {
			ChainStep startStep_Welcome = AddChainStep ("WaitStep");
			ChainStep step1 = AddChainStep ("Welcome");
			
			startStep_Welcome.Init (new List <Action>() {
				() => {BlockControls(true);}
			}, 
			new List <ICondition>() {new WaitCondition (1, true)}, step1);
			
			step1.Init (new List <Action>() {
				() => {PlayNextStepSound();},
				() => {followInstructionsTask = AddMissionTask ("LS_MissionTask_Tutorial");},
				() => {DisplayTutorialMessage(welcomeLocID);}
			}, 
			new List <ICondition>() {new UIFocusButtonCondition()}, nextStep);
			
			return startStep_Welcome;
		}

		/// <summary>
		/// Win and fail both lead to one hide step, which fades the message and mask over 4 and
		/// waits 4. The exit step, with no conditions and no next step, ends the session as
		/// EarlyExit.
		/// </summary>
		protected virtual void MakeFinalChain(out ChainStep startStep_Win, out ChainStep startStep_Fail, ChainStep nextStep, string winLocID, string failLocID) {
			startStep_Win = AddChainStep ("FinalStep Win");
			startStep_Fail = AddChainStep ("FinalStep Fail");
			ChainStep hideStep = AddChainStep ("HideStep");
			ChainStep exitStep = AddChainStep ("ExitStep");

			startStep_Win.Init (new List <Action>() {
				() => {PlayWinSound();},
				() => {DisplayTutorialMessage(winLocID);},
			}, 
			new List <ICondition>() {
				new UIFocusButtonCondition()
			}, hideStep);
		
			startStep_Fail.Init (new List <Action>() {
				() => {PlayFailSound();},
				() => {DisplayTutorialMessage(failLocID);},
			},
			new List <ICondition>() {
				new UIFocusButtonCondition()
			}, hideStep);
		
			hideStep.Init (new List <Action>() {
				() => {HideTutorialMessage(4);},
				() => {UIFocusMask.active.Hide (4);},
			}, 
			new List <ICondition>() {new WaitCondition (4, true)}, exitStep);
			
			exitStep.Init (new List <Action>() {
				() => {GameController.active.EndSession (eSessionEndType.EarlyExit);},
			}, 
			new List <ICondition>() {}, null);
		}
	}
}
