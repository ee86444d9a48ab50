/*
 * Builds and runs a scripted tutorial session as linked ChainStep and BranchStep objects. The
 * constructor creates the AI commanders, zones and ending steps, then builds the sub-chains in
 * reverse order: second wave, first wave, tac aid, task force, deployment points, deployment and
 * welcome. Building backwards lets each maker receive the already-built step it leads into. Each
 * step gets a list of actions, a list of conditions and a successor; teaching steps wait on
 * UIFocusButtonCondition, while practical steps wait on MBCondition predicates over game state.
 * Activate enters the welcome chain, and control then passes from chain to chain until a wave
 * branch reaches the win or fail ending by comparing VPBank scores with blueWinVPLevel and
 * redWinVPLevel.
 */
using System.Collections.Generic;
using meldefen.Fadeables;
using meldefen.Mapping.GPPoints;
using meldefen.Regiments.AI;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI;
using PlayerGUI = meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.UserActions;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.MissionScript
{
    /// <summary>
    /// Tutorial script chain that keeps its per-session state in fields: zones, AI commanders, the
    /// platoon stack used by the deploy lesson and the VP timer. Lambdas built at construction read
    /// these fields when their steps run later.
    /// </summary>
    public class TutorialSessionScriptChain : TutorialScriptChainBase
    {
        /// <summary>
        /// Supplied at construction. Its AI setups, platoon lists, tac aid and income values are
        /// read both while the chains are built and later inside step delegates.
        /// </summary>
        private TutorialSessionScriptChainParameters parameters;

        /// <summary>
        /// Scene object located with FindObjectOfType. Its GP points (waypoints, deploy points and
        /// enemy spawn points) supply every map position this script uses.
        /// </summary>
        private TutorialSessionMPA mpa;

        /// <summary>
        /// Scene object holding the script events started during the second wave: the SAM and AAA
        /// spawns, the enemy airstrike and the helicopter spawn.
        /// </summary>
        private TutorialSessionScriptEvents scriptEvents;

        /// <summary>
        /// Blue objective zone at the defend waypoint. Every swarm made by SpawnAttackingGroup is
        /// given a TakeObjectiveMission against it.
        /// </summary>
        private ObjectiveZone objZone;

        /// <summary>
        /// Deployment-only zone with a radius of 400 around the defend waypoint. It is shown by the
        /// first step of the deploy chain.
        /// </summary>
        private DeploymentZone depZone;

        /// <summary>
        /// Third platoon stack of the player's first task force, chosen while the deploy chain is
        /// built. The deploy lesson waits for this stack's platoon, and the DP lesson kills that
        /// platoon.
        /// </summary>
        private StackBase pltStack;

        /// <summary>
        /// Entry steps of the sub-chains, filled in by the constructor. Only welcomeChainStart is
        /// activated directly; each of the others is reached as the successor of the chain before
        /// it.
        /// </summary>
        private ChainStep welcomeChainStart;

        private ChainStep deployChainStart;

        private ChainStep dpChainStart;

        private ChainStep tfChainStart;

        private ChainStep taChainStart;

        private ChainStep wave1ChainStart;

        private ChainStep wave2ChainStart;

        /// <summary>
        /// Ending steps returned by MakeFinalChain. The constructor adds an action to each of them
        /// that removes vpTimer.
        /// </summary>
        private ChainStep finalChainStart_Win;

        private ChainStep finalChainStart_Fail;

        /// <summary>
        /// SkitterAI service commander whose swarm lister forms every attacking swarm in
        /// SpawnAttackingGroup.
        /// </summary>
        private SkitterAI attackerAI;

        /// <summary>
        /// Second SkitterAI service commander, built from parameters.defAISetup in the constructor.
        /// </summary>
        private SkitterAI defAI;

        /// <summary>
        /// TutorialVPModule component added to the game mode's game object and initialised with 0.
        /// </summary>
        private TutorialVPModule vpm;

        /// <summary>
        /// Persistent 3-second timer created in MakeWave1Chain, started by the last Session step
        /// and removed by both endings.
        /// </summary>
        private MBTimer vpTimer;

        /// <summary>
        /// Blue wins once BlueVPs reaches this value.
        /// </summary>
        private const int blueWinVPLevel = 450;

        /// <summary>
        /// Red wins once RedVPs reaches this value.
        /// </summary>
        private const int redWinVPLevel = 20;

        /// <summary>
        /// Creates the VP module and both commanders first because later lambdas use them, then
        /// builds the chains from last to first, since each Make method needs the entry step of its
        /// successor. Building has effects of its own at construction time: the deploy chain fixes
        /// pltStack, the TA chain adds a tac aid article and activates its recurring rules, and
        /// both wave chains choose their spawn points.
        /// </summary>
        public TutorialSessionScriptChain(TutorialSessionScriptChainParameters parameters)
        {
            this.parameters = parameters;
            vpm = GameController.active.gameMode.gameObject.AddComponent<TutorialVPModule>();
            vpm.Init(0f);
            // Both commanders use the ServiceAI slot. GetComponent takes the SkitterAI from the
            // object that MakeCommander returns.
            attackerAI = CommanderFactory.active.MakeCommander(parameters.attackerAISetup, eCommanderSlots.ServiceAI).GetComponent<SkitterAI>();
            defAI = CommanderFactory.active.MakeCommander(parameters.defAISetup, eCommanderSlots.ServiceAI).GetComponent<SkitterAI>();
            // mpa is read a few lines below, and scriptEvents is read inside second-wave actions,
            // so both objects are expected to exist in the scene.
            mpa = Object.FindObjectOfType<TutorialSessionMPA>();
            scriptEvents = Object.FindObjectOfType<TutorialSessionScriptEvents>();
            SpawnCommonZones();
            PlayerGUI.DeploymentModeLabel.active.Hide();
            // The deployment zone and the objective zone share the defend waypoint as centre.
            // Their radii of 400 and 100 make the objective circle lie inside the deployment
            // circle.
            depZone = MapZoneFactory.active.MakeDeploymentOnlyZone("DepZone1", mpa.waypointDefend.worldPos, 400f);
            objZone = MakeObjectiveZone("LS_TutZone_DefHere", eSides.Blue, mpa.waypointDefend.worldPos, 100f);
            HideZone(objZone.core);
            // Passes null and the success and fail localisation IDs to the base MakeFinalChain,
            // which returns the win and fail entry steps through out parameters.
            MakeFinalChain(out finalChainStart_Win, out finalChainStart_Fail, null, "LS_TutSession_Session_Success", "LS_TutSession_Session_Fail");
            // The delegate reads the vpTimer field when the ending runs, not when it is added. At
            // this point vpTimer is still null; MakeWave1Chain assigns it a few lines below.
            finalChainStart_Win.AddAction(delegate
            {
                TimerManager.active.RemovePersistentTimer(vpTimer);
            });
            finalChainStart_Fail.AddAction(delegate
            {
                TimerManager.active.RemovePersistentTimer(vpTimer);
            });
            // Each call receives the entry step of the chain that follows it. MakeWave1Chain, for
            // example, needs wave2ChainStart and the fail ending to exist already.
            wave2ChainStart = MakeWave2Chain(finalChainStart_Win, finalChainStart_Fail);
            wave1ChainStart = MakeWave1Chain(wave2ChainStart, finalChainStart_Fail);
            taChainStart = MakeTAChain(wave1ChainStart);
            tfChainStart = MakeTFChain(taChainStart);
            dpChainStart = MakeDPChain(tfChainStart);
            deployChainStart = MakeDeployChain(dpChainStart);
            // Built last because it is the first chain to run.
            welcomeChainStart = MakeWelcomeChain(deployChainStart, "LS_TutSession_Welcome");
        }

        public override void Activate()
        {
            // All other chains are reached from here only through successor links.
            welcomeChainStart.Activate();
        }

        /// <summary>
        /// Two-step chain. The Wait step waits one second; the Skip step then confirms deployment
        /// through InputStateController and, having no conditions, hands over to nextStep at once.
        /// The Wait step is returned as the entry.
        /// </summary>
        protected ChainStep MakeDeploymentSkipChain(ChainStep nextStep)
        {
            ChainStep waitStep = AddChainStep("Wait");
            ChainStep skipStep = AddChainStep("Skip");
            waitStep.Init(new List<System.Action>(), new List<ICondition>
            {
                new WaitCondition(1f, true)
            }, skipStep);
            skipStep.Init(new List<System.Action>
            {
                delegate
                {
                    InputStateController.active.OnDeploymentConfirmed();
                }
            }, new List<ICondition>(), nextStep);
            return waitStep;
        }

        /// <summary>
        /// Overrides the base welcome chain. A step that hides the deployment mode label and waits
        /// one second comes before the welcome message. The returned entry is waitStep, so callers
        /// start at the wait.
        /// </summary>
        protected override ChainStep MakeWelcomeChain(ChainStep nextStep, string welcomeLocID)
        {
            ChainStep waitStep = AddChainStep("WaitStep");
            ChainStep welcomeStep = AddChainStep("Welcome");
            waitStep.Init(new List<System.Action>
            {
                delegate
                {
                    PlayerGUI.DeploymentModeLabel.active.Hide();
                }
            }, new List<ICondition>
            {
                new WaitCondition(1f, true)
            }, welcomeStep);
            welcomeStep.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    // Stores the task in the followInstructionsTask field inherited from the base
                    // class.
                    followInstructionsTask = AddMissionTask("LS_MissionTask_Tutorial");
                },
                delegate
                {
                    DisplayTutorialMessage(welcomeLocID);
                }
            }, new List<ICondition> { new UIFocusButtonCondition() }, nextStep);
            return waitStep;
        }

        /// <summary>
        /// Eight-step deployment lesson. It shows the deployment zone, has the player deploy one
        /// given platoon into the target zone, then build two garrisons and a mortar at marked
        /// spots, and finally confirm deployment. Steps 3, 6 and 8 gate on game state; the other
        /// steps wait for the focus button. pltStack and the four label zones that the predicates
        /// need are created during building, so they exist before any step runs.
        /// </summary>
        private ChainStep MakeDeployChain(ChainStep nextStep)
        {
            ChainStep step1 = AddChainStep("Deploy1");
            ChainStep step2 = AddChainStep("Deploy2");
            ChainStep step3 = AddChainStep("Deploy3");
            ChainStep step4 = AddChainStep("Deploy4");
            ChainStep step5 = AddChainStep("Deploy5");
            ChainStep step6 = AddChainStep("Deploy6");
            ChainStep step7 = AddChainStep("Deploy7");
            ChainStep step8 = AddChainStep("Deploy8");
            step1.Init(new List<System.Action>
            {
                delegate
                {
                    ShowZone(depZone.core);
                },
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    DisplayTutorialMessage("LS_TutSession_Deploy_1");
                },
                delegate
                {
                    FocusCamOn(depZone.core.position);
                }
            }, new List<ICondition> { new UIFocusButtonCondition() }, step2);
            // Runs at build time, not as a step action. The player's first task force must have at
            // least three platoon stacks when the constructor runs, or the index is out of range.
            pltStack = player.taskForces[0].pltStacks[2];
            step2.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    DisplayTutorialMessage("LS_TutSession_Deploy_2", "");
                },
                delegate
                {
                    // targetZone and startZone are fields from the base class. For this lesson
                    // they are moved to the first waypoint and to the player spawn point.
                    MoveZone(targetZone, mpa.waypoint1.worldPos);
                },
                delegate
                {
                    MoveZone(startZone, mpa.plrSpawnPoint.worldPos);
                },
                delegate
                {
                    RenameLabelZone(targetZone, "LS_TutZone_DeployHere", Color.green);
                },
                delegate
                {
                    FocusCamOn(mpa.waypoint1.worldPos);
                }
            }, new List<ICondition> { new UIFocusButtonCondition() }, step3);
            // Advances only once pltStack's platoon is active and listed among targetZone's
            // platoons. A platoon deployed anywhere else leaves the step waiting.
            step3.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    DisplayTutorialMessage("", "LS_TutSession_Deploy_2_Hint");
                },
                delegate
                {
                    UIFocusMask.active.Hide();
                },
                delegate
                {
                    // Grants exactly the price of the stack's platoon in DPs, so the player can
                    // afford that one deployment. A price of 40, for example, adds 40 DPs.
                    player.deploymentPoints.AddDPs(pltStack.pltParameters.price);
                }
            }, new List<ICondition>
            {
                new MBCondition(() => pltStack.isPltActive && targetZone.pltLister.platoons.Contains(pltStack.platoon))
            }, step4);
            step4.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    UIFocusMask.active.Focus(eFocusMarkers.EngSitesPanel);
                },
                delegate
                {
                    HideZone(targetZone);
                },
                delegate
                {
                    HideZone(startZone);
                },
                delegate
                {
                    DisplayTutorialMessage("LS_TutSession_Deploy_3");
                }
            }, new List<ICondition> { new UIFocusButtonCondition() }, step5);
            // The label zones are made now and hidden at once, so the step lambdas can capture
            // them. Step6 shows them, its predicate tests site positions against their cores, and
            // step7 hides them again.
            ZoneCore hintLabel_1 = MakeLabelZone("LS_Settings_Controls_BuildPltSite_Garrison", Color.green, mpa.deployPoint1.worldPos, 50f);
            ZoneCore hintLabel_2 = MakeLabelZone("LS_Settings_Controls_BuildPltSite_Garrison", Color.green, mpa.deployPoint2.worldPos, 50f);
            ZoneCore hintLabel_3 = MakeLabelZone("LS_Settings_Controls_BuildPltSite_Mortar", Color.green, mpa.deployPoint3.worldPos, 50f);
            ZoneCore hintLabel_Face = MakeLabelZone("LS_TutZone_RotateHere", Color.green, mpa.deployFace.worldPos, 50f, borderless: true);
            HideZone(hintLabel_1.core);
            HideZone(hintLabel_2.core);
            HideZone(hintLabel_3.core);
            HideZone(hintLabel_Face.core);
            step5.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    UIFocusMask.active.Focus(eFocusMarkers.EngSitesPanel, hideMask: false);
                },
                delegate
                {
                    DisplayTutorialMessage("LS_TutSession_Deploy_4");
                },
                delegate
                {
                    FocusCamOn(mpa.deployPoint3.worldPos);
                }
            }, new List<ICondition> { new UIFocusButtonCondition() }, step6);
            // Passes once PltSiteManager holds a garrison record inside label 1, a garrison record
            // inside label 2 and a mortar record inside label 3. The mortar test sits inside the
            // second garrison predicate but does not use that garrison record, so the combined
            // result matches three separate tests. The facing label is shown but is not checked.
            step6.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    DisplayTutorialMessage("", "LS_TutSession_Deploy_4_Hint");
                },
                delegate
                {
                    FocusCamOn(mpa.deployPoint3.worldPos);
                },
                delegate
                {
                    // Adds exactly enough EPs for the three marked sites. With a garrison price of
                    // 10 and a mortar price of 15, the grant is 2*10+15 = 35.
                    player.engPoints.AddEPs(PltSiteManager.active.buildList.garrisonPrice * 2 + PltSiteManager.active.buildList.mortarPrice);
                },
                delegate
                {
                    ShowZone(hintLabel_1);
                },
                delegate
                {
                    ShowZone(hintLabel_2);
                },
                delegate
                {
                    ShowZone(hintLabel_3);
                },
                delegate
                {
                    ShowZone(hintLabel_Face);
                }
            }, new List<ICondition>
            {
                new MBCondition(() => PltSiteManager.active.pltSiteRecords.Exists((PltSiteManager.PltSiteRecord p) => p.type == BuildPltSiteUserAction.eBuiltPltType.Garrison && hintLabel_1.core.queries.IsInside(p.position)) && PltSiteManager.active.pltSiteRecords.Exists((PltSiteManager.PltSiteRecord p) => p.type == BuildPltSiteUserAction.eBuiltPltType.Garrison && hintLabel_2.core.queries.IsInside(p.position) && PltSiteManager.active.pltSiteRecords.Exists((PltSiteManager.PltSiteRecord a) => a.type == BuildPltSiteUserAction.eBuiltPltType.Mortar && hintLabel_3.core.queries.IsInside(a.position))))
            }, step7);
            step7.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    DisplayTutorialMessage("LS_TutSession_Deploy_5");
                },
                delegate
                {
                    UIFocusMask.active.Hide();
                },
                delegate
                {
                    HideZone(hintLabel_1.core);
                },
                delegate
                {
                    HideZone(hintLabel_2.core);
                },
                delegate
                {
                    HideZone(hintLabel_3.core);
                },
                delegate
                {
                    HideZone(hintLabel_Face.core);
                }
            }, new List<ICondition> { new UIFocusButtonCondition() }, step8);
            // Shows the deployment mode label and waits until InputStateController returns to the
            // Normal input state before it enters the DP chain.
            step8.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    DisplayTutorialMessage("", "LS_TutSession_Deploy_5_Hint");
                },
                delegate
                {
                    PlayerGUI.DeploymentModeLabel.active.Show();
                }
            }, new List<ICondition>
            {
                new MBCondition(() => InputStateController.active.state == InputStateController.eInputState.Normal)
            }, nextStep);
            return step1;
        }

        /// <summary>
        /// Four-step lesson on deployment points. With controls released, it points at the income
        /// panel, kills the platoon deployed in the previous lesson and points at the panel again.
        /// It then blocks controls and waits one second before the next chain.
        /// </summary>
        private ChainStep MakeDPChain(ChainStep nextStep)
        {
            ChainStep step1 = AddChainStep("DP1");
            ChainStep step2 = AddChainStep("DP2");
            ChainStep step3 = AddChainStep("DP3");
            ChainStep step4 = AddChainStep("DP4");
            step1.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    ReleaseControls();
                },
                delegate
                {
                    DisplayTutorialMessage("LS_TutSession_DP_1");
                },
                delegate
                {
                    // pltStack.platoon is the platoon that the deploy chain's step3 waited for.
                    FocusCamOn(pltStack.platoon.position);
                },
                delegate
                {
                    UIFocusMask.active.Focus(eFocusMarkers.IncomePanel);
                }
            }, new List<ICondition> { new UIFocusButtonCondition() }, step2);
            step2.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    DisplayTutorialMessage("LS_TutSession_DP_2");
                },
                delegate
                {
                    UIFocusMask.active.Hide();
                },
                delegate
                {
                    pltStack.platoon.Kill();
                }
            }, new List<ICondition> { new UIFocusButtonCondition() }, step3);
            // Carries two conditions: a guaranteed 3-second wait from the base class and the
            // focus-button condition.
            step3.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    DisplayTutorialMessage("LS_TutSession_DP_3");
                },
                delegate
                {
                    UIFocusMask.active.Focus(eFocusMarkers.IncomePanel, hideMask: false);
                }
            }, new List<ICondition>
            {
                GetGuaranteedWait(3f),
                new UIFocusButtonCondition()
            }, step4);
            // Calls BlockControls with the default value for its pause parameter. The TA chain
            // passes pause: false instead.
            step4.Init(new List<System.Action>
            {
                delegate
                {
                    BlockControls();
                },
                delegate
                {
                    UIFocusMask.active.Hide();
                }
            }, new List<ICondition>
            {
                new WaitCondition(1f, true)
            }, nextStep);
            return step1;
        }

        /// <summary>
        /// Five-step task force lesson. It opens a task force slot, focuses the buy button, waits
        /// until the task force shop marker is visible, then waits until the player owns more than
        /// one task force.
        /// </summary>
        private ChainStep MakeTFChain(ChainStep nextStep)
        {
            ChainStep step1 = AddChainStep("TF1");
            ChainStep step2 = AddChainStep("TF2");
            ChainStep step3 = AddChainStep("TF3");
            ChainStep step4 = AddChainStep("TF4");
            ChainStep step5 = AddChainStep("TF5");
            step1.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    BlockControls();
                },
                delegate
                {
                    DisplayTutorialMessage("LS_TutSession_TF_1");
                }
            }, new List<ICondition> { new UIFocusButtonCondition() }, step2);
            // Fetched once at build time. The step3 predicate polls its isVisible flag.
            FadeGroup tfShopMarker = FadeGroupMarkerManager.GetFadeGroup(eCanvasMarkers.TaskForceShop);
            step2.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    DisplayTutorialMessage("LS_TutSession_TF_2", "");
                },
                delegate
                {
                    player.tfShop.OpenTFSlot();
                },
                delegate
                {
                    UIFocusMask.active.Focus(eFocusMarkers.BuyTFButton);
                }
            }, new List<ICondition> { new UIFocusButtonCondition() }, step3);
            step3.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    ReleaseControls();
                },
                delegate
                {
                    DisplayTutorialMessage("", "LS_TutSession_TF_2_Hint");
                },
                delegate
                {
                    // The shop panel button is turned off here while the shop is explained, and
                    // step5 turns it back on when buying is the goal.
                    PlayerGUI.Regiment.TaskForceShopPanel.active.SetButtonState(isActive: false);
                }
            }, new List<ICondition>
            {
                new MBCondition(() => tfShopMarker.isVisible)
            }, step4);
            step4.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    UIFocusMask.active.Hide();
                },
                delegate
                {
                    DisplayTutorialMessage("LS_TutSession_TF_3", "");
                }
            }, new List<ICondition> { new UIFocusButtonCondition() }, step5);
            // taskForces[0] is already used by earlier chains, so the count exceeds 1 once another
            // task force has been added.
            step5.Init(new List<System.Action>
            {
                delegate
                {
                    PlayerGUI.Regiment.TaskForceShopPanel.active.SetButtonState(isActive: true);
                },
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    DisplayTutorialMessage("", "LS_TutSession_TF_3_Hint");
                }
            }, new List<ICondition>
            {
                new MBCondition(() => player.taskForces.Count > 1)
            }, nextStep);
            return step1;
        }

        /// <summary>
        /// Tac aid lesson. It spawns an enemy platoon at the TA waypoint, waits until that platoon
        /// is spotted, then removes it. Two recurring conditions keep the tac aid usable and are
        /// destroyed in the TA_Wait step.
        /// </summary>
        private ChainStep MakeTAChain(ChainStep nextStep)
        {
            ChainStep step1 = AddChainStep("TA1");
            ChainStep step2 = AddChainStep("TA2");
            ChainStep step3 = AddChainStep("TA3");
            ChainStep step4 = AddChainStep("TA_Wait");
            ChainStep step5 = AddChainStep("TA_Cleanup");
            // Added to the first task force at build time, during construction, so the article
            // exists before any tutorial step runs.
            TacAidArticleInstance taaa = player.taskForces[0].AddTacAidArticle(parameters.naiTacAid);
            // Whenever TPs fall below the article's price, the full price is added rather than the
            // shortfall. With a price of 100 and 30 TPs, the balance becomes 130.
            RecurringMBCondition taTooLow = new RecurringMBCondition(() => player.TAPoints.currentTPs < parameters.naiTacAid.actualPrice);
            taTooLow.Subscribe(delegate
            {
                player.TAPoints.AddTP(parameters.naiTacAid.actualPrice);
            });
            // Activated here at build time, so the rule applies from construction until step4
            // destroys it, including during the earlier chains.
            AddAndActiveRecurringMBCondition(taTooLow);
            // While the article is not ready and 10 or more seconds remain, its delay is forced to
            // 5. A 30-second wait drops to 5, while 8 seconds left is not changed.
            RecurringMBCondition taDelayReset = new RecurringMBCondition(() => !taaa.isReady && taaa.timeLeft >= 10f);
            taDelayReset.Subscribe(delegate
            {
                taaa.ResetDelay(5f, force: true);
            });
            AddAndActiveRecurringMBCondition(taDelayReset);
            // Captured by the step lambdas. It stays null until step1's actions spawn the platoon;
            // step3's spotting check and step5's Remove read it after that.
            PlatoonCore enyTAplt = null;
            step1.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    BlockControls(pause: false);
                },
                delegate
                {
                    DisplayTutorialMessage("LS_TutSession_TA_1");
                },
                delegate
                {
                    FocusCamOn(mpa.waypointTA.worldPos);
                },
                delegate
                {
                    // Spawned in the Dummy commander slot, while the attacking waves use the
                    // ServiceAI slot.
                    enyTAplt = SpawnPlatoon(parameters.enyTAPlt, mpa.waypointTA.rndWorldPos, eSides.Red, eCommanderSlots.Dummy);
                },
                delegate
                {
                    UIFocusMask.active.Focus(eFocusMarkers.TacAidPanel);
                }
            }, new List<ICondition> { new UIFocusButtonCondition() }, step2);
            step2.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    DisplayTutorialMessage("LS_TutSession_TA_2", "");
                }
            }, new List<ICondition> { new UIFocusButtonCondition() }, step3);
            step3.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    DisplayTutorialMessage("", "LS_TutSession_TA_Hint");
                },
                delegate
                {
                    UIFocusMask.active.Hide();
                },
                delegate
                {
                    ReleaseControls();
                },
                delegate
                {
                    MoveZone(targetZone, mpa.waypointTA.rndWorldPos);
                },
                delegate
                {
                    RenameLabelZone(targetZone, "LS_TutZone_TAHere", Color.green);
                }
            }, new List<ICondition>
            {
                new MBCondition(() => enyTAplt.IsSpotted())
            }, step4);
            // Ends the top-up and delay rules, hides the target label and waits 5 seconds before
            // cleanup.
            step4.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    taTooLow.Destroy();
                },
                delegate
                {
                    taDelayReset.Destroy();
                },
                delegate
                {
                    HideZone(targetZone);
                }
            }, new List<ICondition>
            {
                new WaitCondition(5f)
            }, step5);
            // Has no conditions, so the removal is followed at once by the first-wave chain.
            step5.Init(new List<System.Action>
            {
                delegate
                {
                    enyTAplt.Remove(true);
                }
            }, new List<ICondition>(), nextStep);
            return step1;
        }

        /// <summary>
        /// First combat phase. Four explanation steps are followed by a step that releases
        /// controls, sets incomes and starts the VP timer. Two branch steps then each spawn a swarm
        /// and leave either on a win condition or on the red VP limit. The first branch leads to
        /// the second, the second leads to nextStep, and both can jump to failStep.
        /// </summary>
        private ChainStep MakeWave1Chain(ChainStep nextStep, ChainStep failStep)
        {
            ChainStep step1 = AddChainStep("Session1");
            ChainStep step2 = AddChainStep("Session2");
            ChainStep step3 = AddChainStep("Session3");
            ChainStep step4 = AddChainStep("Session4");
            ChainStep step5 = AddChainStep("Session5");
            BranchStep firstChainWave1 = AddBranchStep("Session_Wave1");
            BranchStep branchStep = AddBranchStep("Session_Wave2");
            ZoneCore enySpawnLabel_1 = MakeLabelZone("LS_TutZone_EnySpawn", Color.red, mpa.enySpawnPoint1.worldPos, 50f, borderless: true);
            ZoneCore enySpawnLabel_2 = MakeLabelZone("LS_TutZone_EnySpawn", Color.red, mpa.enySpawnPoint2.worldPos, 50f, borderless: true);
            ZoneCore enySpawnLabel_3 = MakeLabelZone("LS_TutZone_EnySpawn", Color.red, mpa.enySpawnPoint3.worldPos, 50f, borderless: true);
            HideZone(enySpawnLabel_1);
            HideZone(enySpawnLabel_2);
            HideZone(enySpawnLabel_3);
            // Fetched now and stopped at once, so it stays stopped until step5 starts it. Each
            // elapse calls VPIncreaseTimerHandler.
            vpTimer = TimerManager.active.GetPersistentTimer(3f, "TutSess VP Timer");
            vpTimer.Stop();
            vpTimer.TimerElapsed += VPIncreaseTimerHandler;
            step1.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    BlockControls();
                },
                delegate
                {
                    DisplayTutorialMessage("LS_TutSession_Session_1");
                },
                delegate
                {
                    FocusCamOn(mpa.waypointDefend.worldPos);
                },
                delegate
                {
                    ShowZone(startZone);
                },
                delegate
                {
                    PlayerGUI.MissionTasksPanel.active.AddMissionTask("LS_TutSession_MissionTask_1");
                },
                delegate
                {
                    UIFocusMask.active.Focus(eFocusMarkers.MissionTasksPanel);
                }
            }, new List<ICondition> { new UIFocusButtonCondition() }, step2);
            step2.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    DisplayTutorialMessage("LS_TutSession_Session_2");
                },
                delegate
                {
                    UIFocusMask.active.Focus(eFocusMarkers.TimerPanel);
                }
            }, new List<ICondition> { new UIFocusButtonCondition() }, step3);
            step3.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    DisplayTutorialMessage("LS_TutSession_Session_3");
                },
                delegate
                {
                    UIFocusMask.active.Focus(eFocusMarkers.VPsPanel);
                }
            }, new List<ICondition> { new UIFocusButtonCondition() }, step4);
            step4.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    DisplayTutorialMessage("LS_TutSession_Session_4");
                },
                delegate
                {
                    UIFocusMask.active.Hide();
                }
            }, new List<ICondition> { new UIFocusButtonCondition() }, step5);
            // Has no conditions, so the first wave branch follows as soon as these actions run.
            step5.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    ReleaseControls();
                },
                delegate
                {
                    HideZone(targetZone);
                },
                delegate
                {
                    MoveZone(objZone.core, mpa.waypointDefend.worldPos);
                },
                delegate
                {
                    DisplayTutorialMessage("", "LS_TutSession_Session_Hint");
                },
                delegate
                {
                    ShowZone(enySpawnLabel_1);
                },
                delegate
                {
                    ShowZone(enySpawnLabel_2);
                },
                delegate
                {
                    ShowZone(enySpawnLabel_3);
                },
                delegate
                {
                    // DP and TA income both switch to parameters.actualIncome for the combat part.
                    player.deploymentPoints.Setup(parameters.actualIncome, new IncomeModifiers());
                },
                delegate
                {
                    player.TAPoints.SetIncome(parameters.actualIncome);
                },
                delegate
                {
                    vpTimer.Start();
                }
            }, new List<ICondition>(), firstChainWave1);
            SwarmAI swarm = null;
            // Chosen at build time, during construction, not when the wave begins. Each
            // SelectRandomSpawnPoint call is independent, so two waves can share a point.
            GPMapPoint swarm1SpawnPoint = SelectRandomSpawnPoint();
            // 60-second limit for the first wave. It stays stopped until the branch's actions
            // start it.
            MBTimer swarm1Timer = TimerManager.active.GetTimer(60f);
            swarm1Timer.Stop();
            firstChainWave1.AddActions(new List<System.Action>
            {
                delegate
                {
                    swarm1Timer.Start();
                },
                delegate
                {
                    swarm = SpawnAttackingGroup(swarm1SpawnPoint, parameters.enyGroup1);
                }
            });
            // Moves to the second wave when the swarm is wiped out, Blue reaches 450 VPs or 60
            // seconds pass. A swarm still alive at 300 VPs moves on when the timer finishes. The
            // predicate dereferences swarm, which is set only by this step's spawn action.
            firstChainWave1.AddBranch(new List<ICondition>
            {
                new MBCondition(() => swarm.roachLister.roachCount == 0 || VPBank.active.BlueVPs >= blueWinVPLevel || swarm1Timer.isDone)
            }, branchStep);
            // Fail branch, taken once Red holds 20 VPs or more.
            firstChainWave1.AddBranch(new List<ICondition>
            {
                new MBCondition(() => VPBank.active.RedVPs >= redWinVPLevel)
            }, failStep);
            SwarmAI secondSwarm = null;
            GPMapPoint swarm2SpawnPoint = SelectRandomSpawnPoint();
            // The second branch allows 120 seconds.
            MBTimer swarm2Timer = TimerManager.active.GetTimer(120f);
            swarm2Timer.Stop();
            branchStep.AddActions(new List<System.Action>
            {
                delegate
                {
                    swarm2Timer.Start();
                },
                delegate
                {
                    // Spawns enyGroup2, the same group list that the second-wave chain spawns
                    // again.
                    secondSwarm = SpawnAttackingGroup(swarm2SpawnPoint, parameters.enyGroup2);
                }
            });
            // Same exit rule as the first branch but with the 120-second timer. It leads to the
            // entry of the chain from MakeWave2Chain.
            branchStep.AddBranch(new List<ICondition>
            {
                new MBCondition(() => secondSwarm.roachLister.roachCount == 0 || VPBank.active.BlueVPs >= blueWinVPLevel || swarm2Timer.isDone)
            }, nextStep);
            branchStep.AddBranch(new List<ICondition>
            {
                new MBCondition(() => VPBank.active.RedVPs >= redWinVPLevel)
            }, failStep);
            return step1;
        }

        /// <summary>
        /// Final combat phase. Three steps add the ADA task force to the shop and start the SAM and
        /// AAA spawn events. Step4 releases controls and spawns enyGroup2; after 15 seconds a
        /// branch step triggers an enemy airstrike and a helicopter spawn, and it ends at winStep
        /// or failStep.
        /// </summary>
        private ChainStep MakeWave2Chain(ChainStep winStep, ChainStep failStep)
        {
            ChainStep step1 = AddChainStep("ADA1");
            ChainStep step2 = AddChainStep("ADA2");
            ChainStep step3 = AddChainStep("ADA3");
            ChainStep step4 = AddChainStep("Wave2Spawn");
            BranchStep branchStep = AddBranchStep("AirSpawn");
            AddChainStep("Session_Cleanup");
            step1.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    BlockControls();
                },
                delegate
                {
                    DisplayTutorialMessage("LS_TutSession_ADA_1");
                },
                delegate
                {
                    player.tfShop.AddTF(parameters.adaTF);
                }
            }, new List<ICondition> { new UIFocusButtonCondition() }, step2);
            step2.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    DisplayTutorialMessage("LS_TutSession_ADA_2");
                },
                delegate
                {
                    scriptEvents.adaSpawn_SAM.StartScriptEvent();
                },
                delegate
                {
                    // Moves the camera to the start point of the event's point array.
                    FocusCamOn(scriptEvents.adaSpawn_SAM.parray.from.worldPos);
                }
            }, new List<ICondition> { new UIFocusButtonCondition() }, step3);
            step3.Init(new List<System.Action>
            {
                delegate
                {
                    PlayNextStepSound();
                },
                delegate
                {
                    DisplayTutorialMessage("LS_TutSession_ADA_3");
                },
                delegate
                {
                    scriptEvents.adaSpawn_AAA.StartScriptEvent();
                },
                delegate
                {
                    FocusCamOn(scriptEvents.adaSpawn_AAA.parray.from.worldPos);
                }
            }, new List<ICondition> { new UIFocusButtonCondition() }, step4);
            SwarmAI swarm2 = null;
            // Also picked at build time, independently of the first-wave points.
            GPMapPoint swarm2SpawnPoint = SelectRandomSpawnPoint();
            // Unlike the earlier steps, this one plays no step sound. It waits 15 seconds after
            // spawning before the air-event branch.
            step4.Init(new List<System.Action>
            {
                delegate
                {
                    DisplayTutorialMessage("", "LS_TutSession_Session_Hint");
                },
                delegate
                {
                    UIFocusMask.active.Hide();
                },
                delegate
                {
                    ReleaseControls();
                },
                delegate
                {
                    swarm2 = SpawnAttackingGroup(swarm2SpawnPoint, parameters.enyGroup2);
                }
            }, new List<ICondition>
            {
                new WaitCondition(15f, true)
            }, branchStep);
            branchStep.AddActions(new List<System.Action>
            {
                delegate
                {
                    scriptEvents.enyAirstrike.StartScriptEvent();
                },
                delegate
                {
                    scriptEvents.enyHeloSpawn.StartScriptEvent();
                }
            });
            // Win branch: Blue at 450 VPs or more (written as not below 450), or the swarm wiped
            // out. Unlike the first wave, there is no time limit.
            branchStep.AddBranch(new List<ICondition>
            {
                new MBCondition(() => swarm2.roachLister.roachCount == 0 || !(VPBank.active.BlueVPs < blueWinVPLevel))
            }, winStep);
            // Fail branch at 20 Red VPs, the same limit as in the first wave.
            branchStep.AddBranch(new List<ICondition>
            {
                new MBCondition(() => VPBank.active.RedVPs >= redWinVPLevel)
            }, failStep);
            return step1;
        }

        private void VPIncreaseTimerHandler()
        {
        }

        /// <summary>
        /// Builds a new list of the three enemy spawn points on each call and picks one with
        /// GetRandom.
        /// </summary>
        private GPMapPoint SelectRandomSpawnPoint()
        {
            return new List<GPMapPoint> { mpa.enySpawnPoint1, mpa.enySpawnPoint2, mpa.enySpawnPoint3 }.GetRandom();
        }

        /// <summary>
        /// Spawns one Red platoon in the ServiceAI slot near point for each entry of pltParams. It
        /// forms them into a single combat swarm under attackerAI with flanking and retreats turned
        /// off, and sends the swarm at objZone. Callers keep the returned swarm to watch its roach
        /// count; an empty pltParams spawns nothing and passes an empty list to FormSwarm.
        /// </summary>
        private SwarmAI SpawnAttackingGroup(GPMapPoint point, List<PlatoonParameters> pltParams)
        {
            List<RoachAI> roaches = new List<RoachAI>();
            for (int i = 0; i < pltParams.Count; i++)
            {
                // rndWorldPos is read once per platoon, and the platoon's RoachAI component is
                // what joins the swarm list.
                RoachAI roach = SpawnPlatoon(pltParams[i], point.rndWorldPos, eSides.Red, eCommanderSlots.ServiceAI).GetComponent<RoachAI>();
                roaches.Add(roach);
            }
            SwarmAI swarmAI = attackerAI.swarmLister.FormSwarm(eSwarmType.Combat, roaches);
            swarmAI.behaviour.flankingAllowed = false;
            swarmAI.behaviour.retreatsAllowed = false;
            // Each swarm gets its own mission object, and all of them target the same objZone.
            TakeObjectiveMission mission = new TakeObjectiveMission(objZone);
            swarmAI.SetMission(mission);
            return swarmAI;
        }
    }
}
