/*
 * Runs a scripted strike event near the end of a timed match. Activate instantiates the prefab to
 * get the strike-point array and looks up the red ServiceAI commander. It then builds a TBM chain
 * and an alarm chain but starts only the wait chain. The wait step finishes when the wait time
 * runs out or when the blue side holds at least six play node zones. Its successor then starts
 * both other chains and sets the countdown to 120. The TBM chain shows a warning, fires every
 * strike point's script event, waits 40 and shows a second message. The alarm chain fades out the
 * music, plays a siren for 90 and then stops it.
 */
using System.Linq;
using meldefen.Localization;
using meldefen.Mapping.GPPoints;
using meldefen.Math3d;
using meldefen.Regiments.Audio;
using meldefen.Regiments.Audio.SoundModules;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.MissionScript
{
    public class WScriptChain_ChemIncident : ScriptChainBase
    {
        #region Private_Fields
        private WarfareInitNexus nexus;
        private WScriptChain_ChemIncident_Parameters parameters;
        private WScriptChain_ChemIncident_MPA mpa;
        private Commander commander;
        /// <summary>
        /// MakeSource creates sirenSource and sirenFader in the alarm start step. The end step
        /// calls sirenFader.Stop, so the start step must run first.
        /// </summary>
        private AudioSource sirenSource;
        private AudioFader sirenFader;

        #endregion
        #region Constructors

        public WScriptChain_ChemIncident( WarfareInitNexus nexus, WScriptChain_ChemIncident_Parameters parameters )
        {
            this.nexus = nexus;
            this.parameters = parameters;
        }
        #endregion
        #region Public_Methods
        public override void Activate()
        {
            var mpaGO = WPUtils.Instantiate( parameters.mpaPrefab );
            this.mpa = mpaGO.GetComponentInChildren<WScriptChain_ChemIncident_MPA>();
            this.commander = CommandersManager.active.GetCommanderAtSlot( eSides.Red, eCommanderSlots.ServiceAI );

            // Both chains are built first because MakeWaitChain captures their starting steps in
            // its activate actions. Only the wait chain is activated here.
            var tbmChain = MakeTBMChain();
            var alarmChain = MakeAlarmChain();

            MakeWaitChain( tbmChain, alarmChain ).Activate();
        }

        private ChainStep MakeWaitChain( ChainStep tbmChain, ChainStep alarmChain )
        {
            var waitStep = AddChainStep( "wait" );
            var activate = AddChainStep( "activate" );

            // The match must use a CountdownTimeModule, because the as cast yields null for any
            // other module and timeLimitMins is read from the result.
            var timeModule = GameController.active.timeModule as CountdownTimeModule;
            // The wait ends 120 seconds before the limit. For example, a 20-minute limit gives
            // 20*60-120 = 1080. debug_SkipWaiting replaces this with 5.
            var secsToWait = ( timeModule.timeLimitMins * 60 ) - 120;

            waitStep.Init( new System.Collections.Generic.List<System.Action>()
            {
            },
                           new System.Collections.Generic.List<ICondition>
                           {
                               new WaitCondition( parameters.debug_SkipWaiting ? 5f : secsToWait, false ),
                               new MBCondition( () => isPlayerMakingProgress() )
                           },
                           activate );
            // Or makes the step advance as soon as either condition holds, so taking six zones
            // early starts the event before the timer runs out.
            waitStep.conditionsOp = StepBase.eConditionOp.Or;
            // With no conditions and a null next step, this is the wait chain's last step.
            activate.Init( new System.Collections.Generic.List<System.Action>()
            {
                        () =>
                        {
                            tbmChain.Activate();
                        },
                        () =>
                        {
                            alarmChain.Activate();
                        },
                        () =>
                        {
                            // Setting the timer to 120 leaves the match the same 120 whether the
                            // wait ended by timer or by progress.
                            timeModule.SetTime( 120 );
                        }
            },
                           new System.Collections.Generic.List<ICondition>(),
                           null );
            return waitStep;
        }

        private ChainStep MakeTBMChain()
        {
            var wait0 = AddChainStep( "wait" );
            var step1 = AddChainStep( "Msg" );
            var step2 = AddChainStep( "TAs" );
            var step3 = AddChainStep( "PostWarning" );
            var step4 = AddChainStep( "Finalize" );

            // The camera target is the centre of mass of all strike point positions. It is
            // computed once, while the chain is built in Activate.
            var focusPoint = Queries.GetCenterOfMass( mpa.taStrikePoints.Select( p => p.parray.point.worldPos ) );

            wait0.Init( new System.Collections.Generic.List<System.Action>()
                        {
                        },
                       new System.Collections.Generic.List<ICondition>
                       {
                           new WaitCondition( 10, false ),
                       },
                       step1 );

            step1.Init( new System.Collections.Generic.List<System.Action>()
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
                                DisplayTutorialMessage( "LS_OpHint_ChemIncident_1" );
                            },
                            () =>
                            {
                                FocusCamOn( focusPoint );
                            }
                        },
                conditions: new System.Collections.Generic.List<ICondition>
                            {
                                new UIFocusButtonCondition()
                            },
                        step2 );

            // Controls are released and the strike script events start in the same step. The 40
            // wait then separates the strikes from the second warning.
            step2.Init( new System.Collections.Generic.List<System.Action>()
                        {
                            () =>
                            {
                                HideTutorialMessage( 0.15f );
                            },
                            () =>
                            {
                                ReleaseControls( );
                            },
                            () =>
                            {
                                SpawnTAs();
                            }
                        },
                conditions: new System.Collections.Generic.List<ICondition>
                            {
                                new WaitCondition( 40, false ),
                            },
                        step3 );

            step3.Init( new System.Collections.Generic.List<System.Action>()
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
                                DisplayTutorialMessage( "LS_OpHint_ChemIncident_2" );
                            },
                            () =>
                            {
                                FocusCamOn( focusPoint );
                            }
                        },
                conditions: new System.Collections.Generic.List<ICondition>
                            {
                                new UIFocusButtonCondition()
                            },
                         step4  );

            step4.Init( new System.Collections.Generic.List<System.Action>()
                        {
                            () =>
                            {
                                HideTutorialMessage( 0.15f );
                            },
                            () =>
                            {
                                ReleaseControls( );
                            },
                        },
                        new System.Collections.Generic.List<ICondition>() );
            // Returns wait0, so activation begins with the 10 wait rather than with the first
            // message.
            return wait0;
        }

        private ChainStep MakeAlarmChain()
        {
            var start = AddChainStep( "Alarm Start" );
            var end = AddChainStep( "Alarm End" );

            start.Init( new System.Collections.Generic.List<System.Action>()
            {
                () =>
                {
                    MusicManager.active.FadeOutMusic();
                },
                () =>
                {
                    // The siren source is created only when the alarm starts, not in Activate.
                    MakeSource();
                }
            },
                        new System.Collections.Generic.List<ICondition>
                        {
                            new WaitCondition( 90, false ),
                        },
                        end
                        );

            // Runs after the start step's 90 wait and stops the siren through its fader.
            end.Init( new System.Collections.Generic.List<System.Action>()
                        {
                            () =>
                            {
                                sirenFader.Stop();
                            },
                        },
                        new System.Collections.Generic.List<ICondition>()
                    );

            return start;
        }

        /// <summary>
        /// Calls StartScriptEvent on every point in the MPA's taStrikePoints array, in array order.
        /// </summary>
        private void SpawnTAs()
        {
            foreach( var point in mpa.taStrikePoints )
            {
                point.StartScriptEvent();
            }
        }

        /// <summary>
        /// Attaches an AirRaidSiren source to the music manager's object. It routes the source to
        /// the effects mixer group with priority 0, which is the highest in Unity, and lets it play
        /// while the listener is paused. Stop keeps the source silent until an AudioFader with a
        /// fade time of 5 and the configured volume starts playback.
        /// </summary>
        protected void MakeSource()
        {
            this.sirenSource = MusicManager.active.gameObject.AttachAudioSource( "AirRaidSiren" );
            this.sirenSource.priority = 0;
            this.sirenSource.ignoreListenerPause = true;
            this.sirenSource.playOnAwake = false;
            this.sirenSource.outputAudioMixerGroup = AudioVolumeManager.active.ChEffects;
            this.sirenSource.clip = parameters.alarmSirenClip;
            this.sirenSource.Stop();
            this.sirenFader = this.sirenSource.gameObject.AddComponent<AudioFader>();
            this.sirenFader.fadeTime = 5;
            this.sirenFader.volumeMod = parameters.alarmSirenVolume;
            this.sirenFader.Play();
        }

        private bool isPlayerMakingProgress()
        {
            // Counts play node zones whose allegiance belongs to Blue. Five blue zones keep the
            // wait going, while six or more end it.
            return WarfareGMZoneManager.active.playNodeZones.Count( n => n.core.allegiance.BelongsTo( eSides.Blue ) ) >= 6;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }
        #endregion
    }
}
