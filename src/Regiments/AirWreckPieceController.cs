/*
 * A wreck piece variant that lives longer than the base piece and plays a fall sound through the
 * effects mixer group from the moment it is enabled. Its random kick is weaker sideways and can
 * point down as well as up. When the base class stops the piece on ground contact, the fall
 * sound's fader is stopped too.
 */
using UnityEngine;

using meldefen.Regiments.Audio;
using meldefen.Regiments.Audio.SoundModules;

namespace meldefen.Regiments {
	public class AirWreckPieceController : WreckPieceController {

		public SoundParameters falldownSound;
		AudioSource falldownASource;

		AudioFader falldownFader;
		/// <summary>
		/// This uses the integer overload, so the lifetime is a whole number of seconds from 600 up
		/// to 1799. The base piece uses 180 to 239.
		/// </summary>
		protected override float GetRandomTimeToLive {
			get {
				return UnityEngine.Random.Range(600, 1800);
			}
		}

		protected override void OnEnable() {
			base.OnEnable();
			falldownASource=falldownSound.MakeAudioSource(this.transform, true);
			falldownASource.outputAudioMixerGroup=AudioVolumeManager.active.ChEffects;
			falldownFader=falldownASource.gameObject.AddComponent<AudioFader>();			
			falldownFader.Play();
			falldownASource.Play();
		}

		public override void ApplyExplosiveForce() {
			// Each horizontal axis gets a magnitude of 0.5 to 3 with a random sign, scaled by
			// 10000. The vertical part is a fixed 5000 up or down; for example, draws of 2 and -1
			// give x = 20000 and z = -10000.
			float xSign=WPUtils.RandomSign() * UnityEngine.Random.Range(0.5f, 3f);
			float zSign=WPUtils.RandomSign() * UnityEngine.Random.Range(0.5f, 3f);
			var force=new Vector3(xSign*10000, WPUtils.RandomSign()*5000, zSign*10000);
			ApplyExplosiveForce(force);
		}
 
		public override void Stop() {
			base.Stop();
			falldownFader.Stop();
		}
	}
}
