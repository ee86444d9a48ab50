/*
 * Plays short radio-chatter sequences near the player's platoons while the camera is low over the
 * map. SceneUpdate counts a pause timer down and, when it expires, picks 2 or 3 clips, weighted
 * toward combat clips if a nearby platoon is suppressed or under fire. It moves the source to that
 * platoon and starts PlaySequence. PlaySequence only sets targetVolume; SceneUpdate moves the real
 * volume toward that target, scaled down as the camera rises. Nearby unit deaths shorten the
 * pause, and OnSceneUnloading removes that event subscription.
 */
using meldefen.Regiments.Cameras;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Units;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.Audio
{
    public class AmbientRadioManager : SceneBehaviour
	{
		protected AudioSource aSource;
		protected List<AudioClip> clips;
		public FloatRange repeatPeriod = new FloatRange(30f, 90f);
		public float proximityLimit = 500f;
		public List<AudioClip> calmClips;
		public List<AudioClip> combatClips;
		public FloatRange heightRange = new FloatRange(50f, 200f);
		/// <summary>
		/// Seconds until the next sequence may start; it only counts down while the camera is at or
		/// below heightRange.ceil.
		/// </summary>
		private float pauseTimeLeft;
		/// <summary>
		/// Level set by PlaySequence; SceneUpdate makes the actual source volume follow it.
		/// </summary>
		private float targetVolume;
		private Transform cameraTr;

		protected override void OnScenePostSetUp()
		{
			base.OnScenePostSetUp();
			cameraTr = RegimentsCameraController.active.camTr;
			aSource = MakeSource("AmbRadioSource");
			aSource.outputAudioMixerGroup = AudioVolumeManager.active.ChChatter;
			// Full volume holds within heightRange.ceil of the source, and the sound rolls off out
			// to proximityLimit, the same radius used to find platoons.
			aSource.minDistance = heightRange.ceil;
			aSource.maxDistance = proximityLimit;
			// With the default range of 30 to 90, the first sequence can start no earlier than 90
			// seconds of low-camera time.
			pauseTimeLeft = repeatPeriod.ceil * 1f;
			PlatoonEvents.UnitRemoved += UnitRemovedHandler;
		}

		protected override void SceneUpdate()
		{
			base.SceneUpdate();
			if (!isPostSetUpDone)
				return;

			// Higher camera means a smaller multiplier, so chatter fades as the view zooms out
			// toward heightRange.ceil.
			float heightLerp = 1f - heightRange.InverseLerp(cameraTr.position.y);
			// MoveTowards changes the volume by at most 1 per second, so a full swing from 0 to 1
			// takes at least one second.
			aSource.volume = Mathf.MoveTowards(aSource.volume, targetVolume * heightLerp, 1f * Time.deltaTime);

			if (cameraTr.position.y <= heightRange.ceil)
			{
				pauseTimeLeft = Mathf.Max(0f, pauseTimeLeft - Time.deltaTime);
				if(pauseTimeLeft <= 0f)
				{
					// Stopping the old coroutine first keeps two sequences from driving aSource
					// and targetVolume at once.
					StopAllCoroutines();
					aSource.Stop();

					bool isCombat = IsProxPlatoonsInCombat(out var postion);
					// The integer Random.Range excludes its maximum, so this gives 2 or 3
					// segments.
					int segments = UnityEngine.Random.Range(2, 4);
					var clipSegments = new List<AudioClip>(segments);
					for (int i = 0; i < segments; i++)
					{
						// In combat, a value above 0.2 picks a combat clip, about 80% of segments;
						// when calm, only values above 0.9 do, about 10%.
						var aClip = UnityEngine.Random.value > (isCombat ? 0.2f : 0.9f) ? combatClips.GetRandom() : calmClips.GetRandom();
						clipSegments.Add(aClip);
					}

					aSource.transform.position = postion;
					StartCoroutine(PlaySequence(clipSegments));
					// Adds the clip lengths so the next countdown covers the sequence itself plus
					// a fresh random pause.
					pauseTimeLeft = repeatPeriod.randomValue + clipSegments.Sum(c => c.length);
				}
			}
		}

		/// <summary>
		/// Uses unscaled time, so the sequence keeps playing while game time is slowed or paused.
		/// </summary>
		private IEnumerator PlaySequence(List<AudioClip> clips)
		{
			float timer = 0f;
			aSource.volume = 0f;
			targetVolume = 0f;

			aSource.clip = clips[0];
			aSource.pitch = UnityEngine.Random.Range(0.66f, 1.1f);
			aSource.Play();

			float fadeInTime = UnityEngine.Random.Range(0.3f, 0.8f);
			// Waits for the whole first clip, or for the fade-in if the clip is shorter.
			float length = Mathf.Max(fadeInTime, clips[0].length);

			timer = 0f;
			while (timer <= length)
			{
				// The allowed step is timer / fadeInTime, so it grows as time passes. With
				// fadeInTime 0.5, a frame at timer 0.25 may move the target by 0.5.
				targetVolume = Mathf.MoveTowards(targetVolume, 1f, timer / fadeInTime);
				timer += Time.unscaledDeltaTime;
				yield return null;
			}

			for (int i = 1; i < clips.Count; i++)
			{
				timer = 0f;
				float pauseBetween = UnityEngine.Random.Range(0.1f, 1f);
				while(timer <= pauseBetween)
				{
					timer += Time.unscaledDeltaTime;
					yield return null;
				}
				aSource.clip = clips[i];
				aSource.pitch = UnityEngine.Random.Range(0.66f, 1.1f);
				aSource.Play();
				timer = 0f;
				// Waits 80–100% of the clip, so the next Play can cut off the tail of this one.
				length = clips[i].length * UnityEngine.Random.Range(0.8f, 1f);
				while (timer <= length)
				{
					timer += Time.unscaledDeltaTime;
					yield return null;
				}
			}

			float fadeOutTime = UnityEngine.Random.Range(0.3f, 0.8f);
			timer = 0f;
			while (timer <= fadeOutTime)
			{
				targetVolume = Mathf.MoveTowards(targetVolume, 0f, timer / fadeOutTime);
				timer += Time.unscaledDeltaTime;
				yield return null;
			}
			// The source is stopped here, after the fade-out loop ends.
			aSource.Stop();
		}

		/// <summary>
		/// Returns true for the first platoon within proximityLimit that is suppressed or under
		/// fire, and outputs its cached position. If none is in combat, the position is that of the
		/// last nearby platoon checked. If no platoon is nearby, it is Vector3.zero.
		/// </summary>
		private bool IsProxPlatoonsInCombat(out Vector3 postion)
		{
			postion = Vector3.zero;
			var platoons = GameQueries.activePlayer.subordinatePlatoons;
			for (int i = 0; i < platoons.Count; i++)
			{
				var platoon = platoons[i];
				if (Vector3.Distance(platoon.position, cameraTr.position) <= proximityLimit)
				{
					postion = platoon.cachedPosition;
					if (platoon.suppression.currentState == eSupressionState.Supressed || platoon.status.IsUnderFire)
					{
						return true;
					}
				}
			}

			return false;
		}

		protected override void OnSceneUnloading()
		{
			base.OnSceneUnloading();
			PlatoonEvents.UnitRemoved -= UnitRemovedHandler;
		}

		private void UnitRemovedHandler(UnitCore unit, UnitDeathEventData uded)
		{
			// Removals with no death data are ignored; only deaths speed up chatter.
			if (uded == null)
				return;

			if(unit.cachedPos.DistTo(cameraTr.position) <= proximityLimit)
			{
				// Cuts 20% of a random period from the pause, 6–18 seconds with defaults. A
				// negative result is clamped to zero in SceneUpdate, which then starts a sequence
				// at once.
				pauseTimeLeft -= repeatPeriod.randomValue * 0.2f;
			}
		}

        protected AudioSource MakeSource(string name)
		{
			var source = gameObject.AttachAudioSource(name);
			// Priority 0 is Unity's highest, and ignoreListenerPause keeps the source audible
			// while AudioListener is paused.
			source.priority = 0;
			source.ignoreListenerPause = true;
			source.playOnAwake = false;
			source.Stop();
			return source;
		}

		private void OnDrawGizmos()
        {
			if (aSource == null)
				return;

			GizmoText.DrawText($"TimeLeft: {pauseTimeLeft:0.00}", Vector3.zero, Color.white, 24, 24f);
			GizmoText.DrawText($"Volume: {aSource.volume:0.00}", Vector3.zero, Color.white, 24, 55f);
			GizmoText.DrawText($"Target Volume: {targetVolume:0.00}", Vector3.zero, Color.white, 24, 80f);
		}
	}
}
