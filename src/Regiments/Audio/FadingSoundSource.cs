/*
 * Each time the component is enabled, it plays its sound with a fade in, holds it for length
 * seconds, then fades out and stops. Disabling it stops both the sound and the fade at once.
 */
using System.Collections;
using UnityEngine;

namespace meldefen.Regiments.Audio
{
	public class FadingSoundSource : MonoBehaviour
	{
		public SoundParameters soundParams;
		public float fadeInTime = 0.1f;
		public float fadeOutTime = 0.1f;
		public float length = 1f;
		private float elapsedTime = 0;
		private float startVolume;
		private AudioSource aSource;

		private void Awake()
		{
			aSource = soundParams.MakeAudioSource(transform);
			aSource.Stop();
			// The volume configured in soundParams is kept as the peak level for every fade.
			startVolume = aSource.volume;
		}

		private void OnEnable()
		{
			// Re-enabling starts a new fade from the beginning, because elapsedTime is reset
			// inside the coroutine.
			StartCoroutine(FadeCoroutine());
		}

		private void OnDisable()
		{
			StopAllCoroutines();
			aSource.Stop();
		}

		private IEnumerator FadeCoroutine()
		{
			elapsedTime = 0f;

			// Fade In
			aSource.Play();
			while (elapsedTime < fadeInTime)
			{
				float t = elapsedTime / fadeInTime;
				aSource.volume = Mathf.Lerp(0, startVolume, t);
				// Time.deltaTime is scaled, so a time scale of zero freezes the fade.
				elapsedTime += Time.deltaTime;
				yield return null;
			}

			elapsedTime = 0f;

			// Stay
			while (elapsedTime < length)
			{
				elapsedTime += Time.deltaTime;
				yield return null;
			}

			elapsedTime = 0f;

			// Fade Out
			while (elapsedTime < fadeOutTime)
			{
				// A zero fadeOutTime skips this loop, and the sound stops at whatever volume it
				// had.
				float t = elapsedTime / fadeOutTime;
				aSource.volume = Mathf.Lerp(startVolume, 0, t);
				elapsedTime += Time.deltaTime;
				yield return null;
			}

			aSource.Stop();
		}
	}
}
