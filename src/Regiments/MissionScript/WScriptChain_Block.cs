/*
 * Sets up a block operation. Activate instantiates the configured prefab and takes its
 * WScriptChain_Block_MPA for spawn and exit nodes. It then adds a WarfareEscapeManager to the
 * nexus object and listens for unit removals until OnDestroy unsubscribes. MakeIntroChain builds a
 * tutorial sequence. That sequence blocks controls and shows two messages, first focusing the
 * camera on the first spawn node and then on the first exit node, and each message waits for the
 * focus button. A last step then hides the message and focus mask and releases controls.
 */
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Units;
using meldefen.Math3d;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Localization;
using meldefen.Regiments.Audio.SoundModules;
using meldefen.Regiments.GUI;

namespace meldefen.Regiments.MissionScript
{

    public class WScriptChain_Block : ScriptChainBase
    {
        #region Private_Fields
        private WarfareInitNexus nexus;
        private WScriptChain_Block_Parameters parameters;
        private MissionTask missionTask;
        private MissionTask hintTask;
        private WScriptChain_Block_MPA mpa;
        private List<WScriptChain_Block_Parameters.EvacGroupRecord> evacGroups;
        private List<NodeZone> exitZones;
        #endregion
        #region Constructors

        public WScriptChain_Block( WarfareInitNexus nexus, WScriptChain_Block_Parameters parameters )
        {
            this.nexus = nexus;
            this.parameters = parameters;
            // ToList gives this chain its own list, so changes to evacGroups here leave the
            // asset's list alone. The records themselves are still the same objects.
            this.evacGroups = parameters.evacGroups.ToList();
        }
        #endregion
        #region Public_Methods
        public override void Activate()
        {
            // GetComponentInChildren searches the instantiated root and its children. The intro
            // steps later index mpa.spawnNodes and mpa.exitNodes, so the prefab needs this
            // component with at least one node in each list.
            var mpaGO = WPUtils.Instantiate( parameters.mpaPrefab );
            mpa = mpaGO.GetComponentInChildren<WScriptChain_Block_MPA>();

            // OnDestroy below does not remove this component, so it stays on the nexus object.
            nexus.gameObject.AddComponent<WarfareEscapeManager>();

            // Paired with the unsubscribe in OnDestroy. Without that, the static event would keep
            // calling into this chain after it is destroyed.
            PlatoonEvents.UnitRemoved += UnitRemovedHandler;
        }

        /// <summary>
        /// This chain pays no VPs itself (the escape manager settles its own), so none remain.
        /// </summary>
        public int GetRemainingVPs()
        {
            return 0;
        }

        private void SpawnGroup( NodeZone zone, WScriptChain_Block_Parameters.EvacGroupRecord record  )
        {
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            PlatoonEvents.UnitRemoved -= UnitRemovedHandler;
        }
        #endregion
        #region Protected_Methods
        protected void UnitRemovedHandler( UnitCore unit, UnitDeathEventData uded )
        {

        }
        #endregion

        /// <summary>
        /// Steps are created as wait, two message steps and hide. The method returns step1, so
        /// activating the result starts at the first message.
        /// </summary>
        private ChainStep MakeIntroChain()
        {
            var wait0 = AddChainStep( "WaitStep" );
            var step1 = AddChainStep( "Intro_1" );
            var step2 = AddChainStep( "Intro_2" );
            var hideStep = AddChainStep( "HideStep" );

            wait0.Init( actionEvents: new List<System.Action>()
            {
                () =>
                {
                    BlockControls( true );
                },
            },
            conditions: new List<ICondition>
            {
                new WaitCondition( 1f, true ),
            },
            nextStep: step1
            );

            step1.Init( actionEvents: new List<System.Action>()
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
                                DisplayTutorialMessage( "LS_OpHint_PreventExit_1" );
                            },
                            () =>
                            {
                                // The camera moves to the first spawn node while the message
                                // shows. The step advances once UIFocusButtonCondition is met.
                                FocusCamOn( mpa.spawnNodes[ 0 ].worldPos );
                            }
                        },
                conditions: new List<ICondition>
                            {
                                new UIFocusButtonCondition()
                            },
                        nextStep: step2
                        );

            step2.Init( actionEvents: new List<System.Action>()
                        {
                            () =>
                            {
                                PlayNextStepSound();
                            },
                            () =>
                            {
                                DisplayTutorialMessage( "LS_OpHint_PreventExit_2" );
                            },
                            () =>
                            {
                                FocusCamOn( mpa.exitNodes[ 0 ].worldPos );
                            }
                        },
                        conditions: new List<ICondition>
                        {
                            new UIFocusButtonCondition()
                        },
                        nextStep: hideStep
                        );

            // The message and the focus mask are hidden with the same value of 4 before controls
            // are released. With no conditions and no next step, this is the last step.
            hideStep.Init( actionEvents: new List<System.Action>()
                        {
                            () =>
                            {
                                HideTutorialMessage( 4 );
                            },
                            () =>
                            {
                                UIFocusMask.active.Hide( 4f );
                            },
                            () =>
                            {
                                ReleaseControls( );
                            }
                        },
                        conditions: new List<ICondition>()
                         );

            return step1;
        }
    }

}
