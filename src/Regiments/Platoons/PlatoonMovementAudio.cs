/*
 * Plays a looping movement sound or an idle sound for a platoon, fading between them as it starts
 * and stops moving, and silences both while the platoon is not rendered. Start builds both audio
 * sources under a new child object of the platoon and puts a fader on each. Update keeps that
 * object at the platoon's ground position, scales both volumes by unit count and runs a
 * three-state machine that calls SwitchTo only when the state changes.
 */
using meldefen.Regiments.Audio;
using meldefen.Regiments.Audio.SoundModules;
using meldefen.Regiments.Units.Rigging;
using UnityEngine;

namespace meldefen.Regiments.Platoons
{
	public class PlatoonMovementAudio : PlatoonBaseClass
	{		
		private AudioFader moveAF;
		private AudioFader idleAF;
		private SoundParameters moveSound;
		private SoundParameters idleSound;

		private Transform folder;
		/// <summary>
		/// Starts as Hidden, so the first rendered frame picks Moving or Idle from the current
		/// movement status.
		/// </summary>
		private eState state;

		void Start()
		{
			moveSound = platoon.parameters.unitParameters.audioRig.moveSound;
			idleSound = platoon.parameters.unitParameters.audioRig.idleSound;
			
			folder = new GameObject("MoveAudio").transform;
			folder.SetParent(platoon.transform);

			GameObject moveSource = moveSound.MakeAudioSource(folder).gameObject;
			moveAF = moveSource.AddComponent<AudioFader>();
			// Both faders are cut at creation so nothing plays until Update chooses a state.
			moveAF.HardStop();
			moveAF.fadeTime = 1.1f;

			GameObject idleSource = idleSound.MakeAudioSource(folder).gameObject;
			idleAF = idleSource.AddComponent<AudioFader>();
			idleAF.HardStop();
			idleAF.fadeTime = 2f;

			state = eState.Hidden;
		}
		
		void Update()
		{
			if (!GameQueries.isSceneSetupDone) { return; }

			folder.position = positionXZ;
			// The scale runs from 0.8 with no units to 1.2 at six, and Lerp clamps, so larger
			// platoons stay at 1.2; three units give 3/6 = 0.5 and a scale of 1.0.
			moveAF.volumeMod = Mathf.Lerp(.8f, 1.2f, (float)unitManager.unitCount / 6);
			idleAF.volumeMod = Mathf.Lerp(.8f, 1.2f, (float)unitManager.unitCount / 6);
			
			switch (state)
			{
				case eState.Hidden:
					if (presentation.shouldRender)
					{
						state = status.movementStatus.isActive ? eState.Moving : eState.Idle;
						SwitchTo(state);
					}
					break;
				
				case eState.Moving:
					if (!presentation.shouldRender)
					{
						state = eState.Hidden;
						SwitchTo(state);
					}
					else if (!status.movementStatus.isActive)
					{
						state = eState.Idle;
						SwitchTo(state);
					}
					break;
				
				case eState.Idle:
					if (!presentation.shouldRender)
					{
						state = eState.Hidden;
						SwitchTo(state);
					}
					else if (status.movementStatus.isActive)
					{
						state = eState.Moving;
						SwitchTo(state);
					}
					break;
			}			
		}

		/// <summary>
		/// Hidden cuts both sounds at once, while Moving and Idle fade one in and the other out,
		/// each over its own fader's fadeTime set in Start.
		/// </summary>
		private void SwitchTo(eState state)
		{
			switch (state)
			{
				case eState.Hidden:
					idleAF.HardStop();
					moveAF.HardStop();
					break;
				case eState.Moving:
					idleAF.Stop();
					moveAF.Play();
					break;
				case eState.Idle:
					idleAF.Play();
					moveAF.Stop();
					break;
			}
		}
		
		private enum eState
		{
			Hidden,
			Moving,
			Idle
		}
	}
}
