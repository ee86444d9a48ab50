/*
 * Runs a convoy-protection operation. The constructor reads the current phase count, finds the
 * scene's OpSpecialPA and builds the intro chain. Activate plays that intro only when the phase
 * count is 0 and adds an active mission task. It also adds a WarfareConvoyManager to the nexus
 * object, initialised with the blue service commander, the convoy parameters, the point array and
 * all node zones. GetRemainingVPs forwards to the manager, and OnDestroy asks it to finalise VPs.
 */
using System.Linq;
using meldefen.Localization;
using meldefen.Mapping.GPPoints;
using meldefen.Math3d;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.MissionScript
{

    public class WScriptChain_Convoy : ScriptChainBase
    {
        #region Private_Fields
        private WarfareInitNexus nexus;
        private WScriptChain_Convoy_Parameters parameters;
        private OpSpecialPA mpa;
        private ChainStep introChain;
        /// <summary>
        /// Copied once in the constructor, so later changes to the setup do not affect whether the
        /// intro plays.
        /// </summary>
        private int phaseCountOnStage;
        private WarfareConvoyManager convoyManager;
        private MissionTask missionTask;
        #endregion
        #region Constructors

        public WScriptChain_Convoy( WarfareInitNexus nexus, WScriptChain_Convoy_Parameters parameters )
        {
            this.nexus = nexus;
            this.parameters = parameters;
            this.phaseCountOnStage = nexus.gmSetup.curPhaseCountOnStage;

            // If the scene has several OpSpecialPA objects, FindObjectOfType picks one of them,
            // unlike the paIndex lookup in WScriptChain_DisableNodes.
            this.mpa = GameObject.FindObjectOfType<OpSpecialPA>();

            // Built here once mpa is found. Building does not start the intro; Activate does.
            introChain = MakeIntroChain();
        }
        #endregion
        #region Public_Methods
        /// <summary>
        /// Works only after Activate, because convoyManager is set there.
        /// </summary>
        public int GetRemainingVPs()
        {
            return convoyManager.GetRemainingVPs();
        }

        public override void Activate()
        {
            // A phase count of 0 plays the intro. A count of 1, for example, goes straight to the
            // mission task and the convoy manager.
            if( phaseCountOnStage == 0 )
            {
                this.introChain.Activate();
            }

            // The localized task text is added to the mission tasks panel and marked active at
            // once.
            var taskText = new L10NString( "LS_MissionTask_ProtectConvoys" ).items;
            missionTask = MissionTasksPanel.active.AddMissionTask( taskText );
            missionTask.SetState( eMissionTaskStatuses.Active );

            // The manager is a component on the nexus object. The chain keeps the reference for
            // GetRemainingVPs and OnDestroy.
            convoyManager = nexus.gameObject.AddComponent<WarfareConvoyManager>();
            convoyManager.Init( nexus.wfCmdrs.blueServ,
                                convParams: parameters.convoyParams,
                                spa: mpa,
                                allNodeZones: nexus.zoneManager.allNodeZones
                                );            
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // The null check covers a chain destroyed before Activate ran, when no manager exists
            // yet.
            if( convoyManager != null )
                convoyManager.FinalizeVPs();
        }
        #endregion
        #region Protected_Methods
        /// <summary>
        /// Builds a wait step, three message steps and a hide step, linked in that order. It
        /// returns step1, so activation starts at the first message.
        /// </summary>
        private ChainStep MakeIntroChain()
        {
            var wait0 = AddChainStep( "WaitStep" );
            var step1 = AddChainStep( "Intro_1" );
            var step2 = AddChainStep( "Intro_2" );
            var step3 = AddChainStep( "Intro_3" );
            var hideStep = AddChainStep( "HideStep" );


            wait0.Init( actionEvents: new System.Collections.Generic.List<System.Action>()
            {
                () =>
                {
                    BlockControls( true );
                },
            },
            conditions: new System.Collections.Generic.List<ICondition>
            {
                new WaitCondition( 1f, true ),
            },
            nextStep: step1
            );

            step1.Init( actionEvents: new System.Collections.Generic.List<System.Action>()
                        {
                            () =>
                            {
                                PlayNextStepSound();
                            },
                            () =>
                            {
                                BlockControls( true );
                            },
                            () =>
                            {
                                DisplayTutorialMessage( "LS_OpHint_ProtectConvoy_1" );
                            },
                            () =>
                            {
                                // The camera goes to the first node here and to the last node in
                                // the next step, so nodes needs at least one entry.
                                FocusCamOn( mpa.nodes[ 0 ].worldPos );
                            }
                        },
                conditions: new System.Collections.Generic.List<ICondition>
                            {
                                new UIFocusButtonCondition()
                            },
                        nextStep: step2
                        );

            step2.Init( actionEvents: new System.Collections.Generic.List<System.Action>()
                        {
                            () =>
                            {
                                PlayNextStepSound();
                            },
                            () =>
                            {
                                DisplayTutorialMessage( "LS_OpHint_ProtectConvoy_2" );
                            },
                            () =>
                            {
                                FocusCamOn( mpa.nodes.Last().worldPos );
                            }
                        },
                        conditions: new System.Collections.Generic.List<ICondition>
                        {
                            new UIFocusButtonCondition()
                        },
                nextStep: step3
                );

            // The third message leaves the camera where the second message put it.
            step3.Init( actionEvents: new System.Collections.Generic.List<System.Action>()
                        {
                            () =>
                            {
                                PlayNextStepSound();
                            },
                            () =>
                            {
                                DisplayTutorialMessage( "LS_OpHint_ProtectConvoy_3" );
                            }
                        },
                conditions: new System.Collections.Generic.List<ICondition>
                 {
                    new UIFocusButtonCondition()
                 },
                nextStep: hideStep
                );

            // With no conditions and no next step, this step ends the intro. It hides the message
            // and the mask with a value of 4 and releases controls.
            hideStep.Init( actionEvents: new System.Collections.Generic.List<System.Action>()
                        {
                            () =>
                            {
                                HideTutorialMessage( 4 );
                            },
                            () =>
                            {
                                UIFocusMask.active.Hide( 4 );
                            },
                            () =>
                            {
                                ReleaseControls( );
                            }
                        },
                        conditions: new System.Collections.Generic.List<ICondition>()
                         );

            return step1;
        }
        #endregion
    }

}
