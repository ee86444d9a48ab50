/*
 * Scripted basic tutorial built as a chain of steps, each given a list of actions, a list of
 * conditions and the step that follows. The constructor finds the scene's map points and spawn
 * events and creates the shared zones. It then builds the chain from its end backward, so each
 * builder receives its successor: final, deploy, ambush, group, single platoon, camera, welcome.
 * Activate starts at the welcome step. Spawned platoons are stored in fields by actions, so later
 * conditions read the live instances. Enemy platoons collected in enyPlatoons decide the last
 * deploy check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.GUI;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.MissionScript {
	public class TutorialBasicScriptChain : TutorialScriptChainBase {

		private TutorialBasicScriptChainParameters parameters;
		/// <summary>
		/// Found once here and read at build time by the builders, so the scene must contain a
		/// TutorialBasicMPA before this chain is made; with none, FindObjectOfType gives null and
		/// the first mpa access throws.
		/// </summary>
		private TutorialBasicMPA mpa;
		private TutorialBasicScriptEvents scriptEvents;

		private ChainStep welcomeChainStart;
		private ChainStep camChainStart;

		private ChainStep onePltChainStart;
		private ChainStep groupChainStart;
		private ChainStep ambushChainStart;
		private ChainStep deployChainStart;

		private ChainStep finalChainStart_Win;
		private ChainStep finalChainStart_Fail;

		/// <summary>
		/// Assigned by spawn actions when their steps run, not while building; conditions reach
		/// these fields through lambdas, so they see whatever instance the spawn stored.
		/// </summary>
		private PlatoonCore plt1;
		private PlatoonCore plt2;
		/// <summary>
		/// Filled by the ambush step and checked by the last deploy step, which waits until every
		/// entry reads as null.
		/// </summary>
		private List <PlatoonCore> enyPlatoons;
		private List <PlatoonCore> reinfPlts;

		public TutorialBasicScriptChain(TutorialBasicScriptChainParameters parameters) {
			this.parameters = parameters;
			mpa = GameObject.FindObjectOfType <TutorialBasicMPA>();
			scriptEvents = GameObject.FindObjectOfType <TutorialBasicScriptEvents>();

			enyPlatoons = new List <PlatoonCore>();
			reinfPlts = new List <PlatoonCore>();

			SpawnCommonZones();
		
			// Built first because the deploy chain needs its win and fail steps as targets; the
			// final chain ends in its own exit step, hence the null next step.
			MakeFinalChain (out finalChainStart_Win, out finalChainStart_Fail, null, "LS_TutBasic_End_Success", "LS_TutBasic_End_Fail");
			deployChainStart = MakeDeployChain (finalChainStart_Win, finalChainStart_Fail);

			ambushChainStart = MakeAmbushChain (deployChainStart);

			groupChainStart = MakeGroupPltChain (ambushChainStart);

			onePltChainStart = MakeOnePltChain (groupChainStart);

			camChainStart = MakeCamChain (onePltChainStart);

			welcomeChainStart = MakeWelcomeChain (camChainStart, "LS_TutBasic_Welcome");
		}

		public override void Activate() {
			welcomeChainStart.Activate();
		}

		/// <summary>
		/// Three camera lessons in order: move, rotate, zoom. Each step pairs a guaranteed wait
		/// with a check on the main camera transform, which is captured once here and shared by all
		/// three conditions.
		/// </summary>
		private ChainStep MakeCamChain(ChainStep nextStep) {
			ChainStep startStep_CameraPos = AddChainStep ("CamBasic");
			AddChainStep ("CamAlt");
			ChainStep stepCam_4 = AddChainStep ("CamRot");
			ChainStep stepCam_5 = AddChainStep ("CamZoom");

			Transform mainCamTransform = CameraMarkerManager.GetCamera (eCameraMarkers.Main, false).transform;
		
			startStep_CameraPos.Init (new List <Action>() {
				() => {PlayNextStepSound();},
				() =>  { ReleaseControls();},
				() => {DisplayTutorialMessage("LS_TutBasic_CamMoveBasic", "LS_TutBasic_CamMove_Hint");}
			}, 
			new List <ICondition>() {
				GetGuaranteedWait(3f),
				new TransformMovedCondition (mainCamTransform, 35f)
			}, stepCam_4);
		
			stepCam_4.Init (new List <Action>() {
				() => {PlayNextStepSound();},
				() => {DisplayTutorialMessage("LS_TutBasic_CamRotate", "LS_TutBasic_CamRotate_Hint");}
			}, 
			new List <ICondition>() {
				GetGuaranteedWait(3f),
				new TransformRotatedCondition (mainCamTransform, 15f)
			}, stepCam_5);
			
			stepCam_5.Init (new List <Action>() {
				() => {PlayNextStepSound();},
				() => {DisplayTutorialMessage("LS_TutBasic_CamZoom", "LS_TutBasic_CamZoom_Hint");}
			}, 
			new List <ICondition>() {
				GetGuaranteedWait(3f),
				new TransformMovedCondition (mainCamTransform, -1, 15f, -1f)
			}, nextStep);
			
			return startStep_CameraPos;
		}
	
		/// <summary>
		/// Teaches one platoon: spawn, select, status panel, move to waypoint1, command panel, fast
		/// move, rotate toward waypoint2, reverse to waypoint3. The single targetZone is reused by
		/// moving and relabelling it in each step.
		/// </summary>
		private ChainStep MakeOnePltChain(ChainStep nextStep) {
			ChainStep startStep_SpawnInf = AddChainStep ("Plt1Spawn");
			ChainStep stepInfSelection = AddChainStep ("PltSelect");
			ChainStep stepStatusPanel = AddChainStep ("StatusPanel");
			ChainStep stepInfMove = AddChainStep ("PltMove");
			ChainStep stepCmdPanel = AddChainStep ("CmdPanel");
			ChainStep stepFastMove = AddChainStep ("FastMove");
			ChainStep stepInfRot = AddChainStep ("PltRot");
			ChainStep stepInfReverse = AddChainStep ("PltReverse");

			Transform mainCamTransform = CameraMarkerManager.GetCamera (eCameraMarkers.Main, false).transform;
		
			plt1 = null;
			// Read once while building, so the spawn action and the camera focus in the first step
			// use the same position.
			Vector3 spawnPos1 = mpa.plrSpawnPoint.rndWorldPos;

			startStep_SpawnInf.Init (new List <Action>() {
				() => {PlayNextStepSound();},
				() => {BlockControls(false);},
				() => {DisplayTutorialMessage("LS_TutBasic_Plt1Spawn");},
				() => {plt1 = SpawnPlayerPlatoon (parameters.playerPlt1, spawnPos1, eVeterancy.Regular);},
				() => {FocusCamOn (spawnPos1);},
			}, 
			new List <ICondition>() {new UIFocusButtonCondition()}, stepInfSelection);
		
			// The selection condition reads plt1, which the previous step's spawn action assigned,
			// so it relies on that step having run first.
			stepInfSelection.Init (new List <Action>() {
				() => {PlayNextStepSound();},
				() => {ReleaseControls();},
				() => {UIFocusMask.active.Hide (0.5f);},
				() => {DisplayTutorialMessage("LS_TutBasic_SelectSingle", "LS_TutBasic_SelectSingle_Hint");},
			}, 
			new List <ICondition>() {
				new MBCondition (() => {return plt1.isSelected;})
			}, stepStatusPanel);

			stepStatusPanel.Init (new List <Action>() {
				() => {PlayNextStepSound();},
				() => {BlockControls(false); UIFocusMask.active.Focus (eFocusMarkers.RegimentsPanel, true);},
				() => {DisplayTutorialMessage("LS_TutBasic_StatusPanel", "");}
			}, 
			new List <ICondition>() {
				new UIFocusButtonCondition()
			}, stepInfMove);

			stepInfMove.Init (new List <Action>() {
				() => {PlayNextStepSound();},
				() => {UIFocusMask.active.Hide (0.5f);},
				() => {ReleaseControls();},
				() => {MoveZone (targetZone, mpa.waypoint1.worldPos);},
				() => {RenameLabelZone (targetZone, "LS_TutZone_MoveHere", Color.green);},
				() => {DisplayTutorialMessage("LS_TutBasic_MoveSingle", "LS_TutBasic_MoveSingle_Hint");},
			}, 
			new List <ICondition>() {
				new MBCondition (() => {return targetZone.queries.IsInside (plt1.GetPosition());}),
				GetGuaranteedWait(3f)
			}, stepCmdPanel);
		
			stepCmdPanel.Init (new List <Action>() {
				() => {PlayNextStepSound();},
				() => {SelectPlatoon (plt1);},
				() => {UIFocusMask.active.Focus (eFocusMarkers.CmdPanel, true);},
				() => {DisplayTutorialMessage("LS_TutBasic_CommandPanel",null);}
			}, 
			new List <ICondition>() {
				new UIFocusButtonCondition()
			}, stepFastMove);

			stepFastMove.Init (new List <Action>() {
				() => {PlayNextStepSound();},
				() => {UIFocusMask.active.Focus (eFocusMarkers.FastMoveButton, true);},
				() => {DisplayTutorialMessage("LS_TutBasic_MoveFast", null);}
			}, 
			new List <ICondition>() {
				new UIFocusButtonCondition()
			}, stepInfRot);

			stepInfRot.Init (new List <Action>() {
				() => {PlayNextStepSound();},
				() => {MoveZone (targetZone, mpa.waypoint2.worldPos);},
				() => {RenameLabelZone (targetZone, "LS_TutZone_RotateHere", Color.green);},
				() => {DisplayTutorialMessage("LS_TutBasic_Rotate", "LS_TutBasic_Rotate_Hint");},
				() => {SelectPlatoon (plt1);},
				() => {UIFocusMask.active.Focus (eFocusMarkers.RotateButton, hideMask: false);}
			}, 
			new List <ICondition>() {
				new MBCondition (() => {
					// Flat direction from the platoon to waypoint2, turned into a facing. The step
					// passes when rotationY is within 30 degrees of it: 20 degrees off passes, 45
					// does not.
					Vector3 toWaypoint2 = (mpa.waypoint2.worldPos - plt1.GetPosition())._XZ().normalized;
					Quaternion toWaypoint2Rot = WPUtils.LookRotation (toWaypoint2);
					return Quaternion.Angle (toWaypoint2Rot, plt1.rotationY) <= 30;
				}),
				GetGuaranteedWait(3f)
			}, stepInfReverse);

			stepInfReverse.Init (new List <Action>() {
				() => {PlayNextStepSound();},
				() => {MoveZone (targetZone, mpa.waypoint3.worldPos);},
				() => {RenameLabelZone (targetZone, "LS_TutZone_MoveHere", Color.green);},
				() => {DisplayTutorialMessage("LS_TutBasic_Reverse", "LS_TutBasic_Reverse_Hint");},
				() => {SelectPlatoon (plt1);},
				() => {UIFocusMask.active.Focus (eFocusMarkers.ReverseButton, hideMask: false);}
			}, 
			new List <ICondition>() {
				new MBCondition (() => {
					return targetZone.queries.IsInside (plt1.GetPosition());
				}),
				GetGuaranteedWait(3f)
			}, nextStep);
			
			return startStep_SpawnInf;
		}
	
		/// <summary>
		/// Adds a second platoon, then asks for both platoons selected together, both unselected,
		/// and both inside targetZone at waypoint4.
		/// </summary>
		private ChainStep MakeGroupPltChain(ChainStep nextStep) {
			ChainStep startStep_SpawnPlt2 = AddChainStep ("Plt2Spawn");
			ChainStep stepAddIToSelection = AddChainStep ("GroupSelect");
			ChainStep stepClearSelection = AddChainStep ("Unselect");
			ChainStep stepGroupMove = AddChainStep ("GroupMove");

			// A separate read of rndWorldPos from the one in MakeOnePltChain, again shared by this
			// chain's spawn and camera focus actions.
			Vector3 spawnPos1 = mpa.plrSpawnPoint.rndWorldPos;

			plt2 = null;
			startStep_SpawnPlt2.Init (new List <Action>() {
				() => {PlayNextStepSound ();}, 
				() => {UIFocusMask.active.Hide (0.5f);},
				() => {HideZone (targetZone);},
				() => {BlockControls(false);},
				() => {DisplayTutorialMessage("LS_TutBasic_Plt2Spawn");},
				() => {plt2 = SpawnPlayerPlatoon (parameters.playerPlt2, spawnPos1, eVeterancy.Regular);},
				() => {FocusCamOn (spawnPos1);},
			}, 
			new List <ICondition>() {new UIFocusButtonCondition()}, stepAddIToSelection);
		
			// The condition needs plt1 from the single platoon chain and plt2 from the spawn step,
			// both read as live fields.
			stepAddIToSelection.Init (new List <Action>() {
				() => {PlayNextStepSound();},
				() => {ReleaseControls();},
				() => {UIFocusMask.active.Hide (0.5f);},
				() => {DisplayTutorialMessage("LS_TutBasic_SelectGroup", "LS_TutBasic_SelectGroup_Hint");},
			}, 
			new List <ICondition>() {
				new MBCondition (() => {return plt1.isSelected && plt2.isSelected;}),
				GetGuaranteedWait()
			}, stepClearSelection);

			stepClearSelection.Init (new List <Action>() {
				() => {PlayNextStepSound();},
				() => {ReleaseControls();},
				() => {UIFocusMask.active.Hide (0.5f);},
				() => {DisplayTutorialMessage("LS_TutBasic_Unselect", "LS_TutBasic_Unselect_Hint");},
			}, 
			new List <ICondition>() {
				new MBCondition (() => {
					return !plt1.isSelected && !plt2.isSelected;
				}),
				GetGuaranteedWait()
			}, stepGroupMove);

			stepGroupMove.Init (new List <Action>() {
				() => {PlayNextStepSound();},
				() => {MoveZone (targetZone, mpa.waypoint4.worldPos, 150);},
				() => {RenameLabelZone (targetZone, "LS_TutZone_MoveHere", Color.green);},
				() => {DisplayTutorialMessage("LS_TutBasic_MoveFacing", "LS_TutBasic_MoveFacing_Hint");},
			}, 
			new List <ICondition>() {
				new MBCondition (() => {
					// Each platoon has its own condition, and both are in the same step's list
					// together with the wait.
					return targetZone.queries.IsInside (plt1.GetPosition());
				}),
				new MBCondition (() => {
					return targetZone.queries.IsInside (plt2.GetPosition());
				}),
				GetGuaranteedWait()
			}, nextStep);
			
			return startStep_SpawnPlt2;
		}
	
		/// <summary>
		/// Spawns two enemy platoons and records them for the win check. Moves startZone to the
		/// spawn point, then has the player retreat into it.
		/// </summary>
		private ChainStep MakeAmbushChain(ChainStep nextStep) {
			ChainStep startStep_Ambush = AddChainStep ("Ambush 1");
			ChainStep stepPlrMoveOut = AddChainStep ("Ambush 2");
			ChainStep stepRetreat = AddChainStep ("Ambush 3");
			ChainStep stepRetreat_1 = AddChainStep ("Ambush 4");

			// Each lastSpawnedInstance is added after its StartScriptEvent action in this list, so
			// the records are meant to hold the platoons spawned by this step.
			startStep_Ambush.Init (new List <Action>() {
				() => {PlayNextStepSound ();}, 
				() => {HideZone (targetZone);}, 
				() => {scriptEvents.enySpawn1.StartScriptEvent();}, 
				() => {scriptEvents.enySpawn2.StartScriptEvent();}, 
				() => {enyPlatoons.Add (scriptEvents.enySpawn1.lastSpawnedInstance);}, 
				() => {enyPlatoons.Add (scriptEvents.enySpawn2.lastSpawnedInstance);}, 
				() => {MoveZone (startZone, mpa.plrSpawnPoint.worldPos);}, 
			}, 
			new List <ICondition>() {new WaitCondition (6, true)}, stepPlrMoveOut);

			// Selects the first subordinate platoon that NullChecks.isNotNull accepts; List.Find
			// gives null when none qualify.
			stepPlrMoveOut.Init (new List <Action>() {
				() => {PlayNextStepSound();},
				() => {BlockControls(true);},
				() => {DisplayTutorialMessage("LS_TutBasic_Ambush", null);}, 
				() => {FocusCamOn (mpa.waypoint4.worldPos);}, 
				() => {SelectPlatoon (player.subordinatePlatoons.Find (plt => NullChecks.isNotNull (plt)));},
				() => {HideZone (targetZone);},
				() => {UIFocusMask.active.Focus (eFocusMarkers.RetreatButton, hideMask: false);},
			}, 
			new List <ICondition>() {
				new UIFocusButtonCondition()
			}, stepRetreat);

			stepRetreat.Init (new List <Action>() {
				() => {PlayNextStepSound();},
				() => {ReleaseControls();},
				() => {DisplayTutorialMessage("LS_TutBasic_Retreat", "LS_TutBasic_Retreat_Hint");}, 
			}, 
			new List <ICondition>() {
				new MBCondition (() => {
					// A platoon counts as retreated if it is inside startZone or NullChecks.IsNull
					// reports it gone, so a lost platoon does not stall the step. With plt1
					// destroyed and plt2 inside, this gives true.
					return (NullChecks.IsNull (plt1) || startZone.queries.IsInside (plt1.GetPosition()))
					       && (NullChecks.IsNull (plt2) || startZone.queries.IsInside (plt2.GetPosition()));
				}),
				GetGuaranteedWait()
			}, stepRetreat_1);
			
			stepRetreat_1.Init (new List <Action>() {
				() => {PlayNextStepSound();},
				() => {UIFocusMask.active.Hide (0.5f);},
				() => {BlockControls(true);},
				() => {DisplayTutorialMessage("LS_TutBasic_Retreat_1");}
			}, 
			new List <ICondition>() {
				new UIFocusButtonCondition()
			}, nextStep);
			
			return startStep_Ambush;
		}
	
		/// <summary>
		/// Grants 1000 deployment points and the reinforcement task force, then waits until some
		/// platoon stack is active. It marks waypoint4 as the attack target and waits for the
		/// recorded enemies to be gone before moving to winStep.
		/// </summary>
		private ChainStep MakeDeployChain(ChainStep winStep, ChainStep failStep) {
			ChainStep startStep_Deploy = AddChainStep ("Deploy 1");
			ChainStep stepDeploy_1 = AddChainStep ("Deploy 2");
			ChainStep stepReinforcements_0 = AddChainStep ("Reinforcements 1");
			ChainStep stepReinforcements_1 = AddChainStep ("Reinforcements 2");
			ChainStep stepReinforcements_2 = AddChainStep ("Reinforcements 3");
			ChainStep stepReinforcements_3 = AddChainStep ("Reinforcements 4");

			startStep_Deploy.Init (new List <Action>() {
				() => {PlayNextStepSound();},
				() => {UIFocusMask.active.Focus (eFocusMarkers.RegimentsPanel, hideMask: true);},
				() => {BlockControls(true);},
				() => {DisplayTutorialMessage("LS_TutBasic_Deploy_1");},
				() => {MoveZone (startZone, mpa.plrSpawnPoint.worldPos);},
				() => {FocusCamOn (startZone.position);},
				() => {player.deploymentPoints.AddDPs (1000);},
				() => {player.tfShop.AddTF (parameters.reinfTF);},
			}, 
			new List <ICondition>() {
				new UIFocusButtonCondition()
			}, stepDeploy_1);
			
			stepDeploy_1.Init (new List <Action>() {
				() => {PlayNextStepSound();},
				() => {UIFocusMask.active.Focus (eFocusMarkers.RegimentsPanel, hideMask: false);},
				() => {ReleaseControls();},
				() => {DisplayTutorialMessage("LS_TutBasic_Deploy_2", "LS_TutBasic_Deploy_Hint");}
			}, 
			new List <ICondition>() {
				new MBCondition (() => {
					// True once any task force holds any stack whose platoon is active.
					return player.taskForces.Exists (tf => tf.pltStacks.Exists (s => s.isPltActive));
				}),
			}, stepReinforcements_0);
			
			stepReinforcements_0.Init (new List <Action>() {
				() => {PlayNextStepSound();},
				() => {UIFocusMask.active.Hide (0.5f);},
				() => {BlockControls(true);},
				() => {DisplayTutorialMessage("LS_TutBasic_Reinforcements_1");},
				() => {MoveZone (targetZone, mpa.waypoint4.worldPos);},
				() => {RenameLabelZone (targetZone, "LS_TutZone_AtkHere", Color.green);}
			}, 
			new List <ICondition>() {
				new UIFocusButtonCondition()
			}, stepReinforcements_1);

			stepReinforcements_1.Init (new List <Action>() {
				() => {PlayNextStepSound();},
				() => {DisplayTutorialMessage("LS_TutBasic_Reinforcements_2");}
			}, 
			new List <ICondition>() {
				new UIFocusButtonCondition()
			}, stepReinforcements_2);
			
			stepReinforcements_2.Init (new List <Action>() {
				() => {PlayNextStepSound();},
				() => {ReleaseControls();},
				() => {DisplayTutorialMessage("", "LS_TutBasic_Reinforcements_Hint");}
			}, 
			new List <ICondition>() {
				new MBCondition (() => {
					// Enumerable.All is true on an empty list, so with no recorded enemy the step
					// passes at once; otherwise every recorded enemy must read as null.
					return enyPlatoons.All (plt => NullChecks.IsNull (plt));
				})
			}, winStep);
			
			return startStep_Deploy;
		}
	}
}
