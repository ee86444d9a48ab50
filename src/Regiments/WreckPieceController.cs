/*
 * Physics-driven wreck fragment with a limited lifetime. Enabling it turns on its rigidbody and
 * collider and draws a random lifetime. The first collision while enabled calls Stop, which
 * freezes the body, spawns the configured hit effects around it, applies map damage and plays a
 * ground sound, after which CollidedWithGround is raised. When the lifetime runs out, Update
 * destroys the object, or returns it to the pool if prefabReference is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Audio;

namespace meldefen.Regiments {
	public class WreckPieceController : MonoBehaviour {

		public Rigidbody rigidbody;
		public Collider collider;
		public SoundParameters groundHitSound;
		public GameObject trailEffectPrefab;

		/// <summary>
		/// The trail instance is created once in Awake and is reused across pool cycles through
		/// Play and Stop.
		/// </summary>
		ParticleSystem trailEffect;

		public List<WreckEffectRecord> hitEffects;

		public MapDamageData mapDamage;

		/// <summary>
		/// Each record spawns a random count, taken from countRange, of its effect, scattered
		/// within spawnRange of the piece.
		/// </summary>
		[Serializable]
		public class WreckEffectRecord {
			public GameObject effect;
			public IntRange countRange;
			public float spawnRange;
		}

		[HideInInspector]
		public GameObject prefabReference;

		private float timeToLive;
		protected virtual float GetRandomTimeToLive {
			get {
				// This uses the integer overload, so the lifetime is a whole number of seconds
				// from 180 up to 239.
				return UnityEngine.Random.Range(180, 240);
			}
		}

		/// <summary>
		/// Unity calls Reset when the component is added or reset in the editor, and it fills both
		/// references from the same object.
		/// </summary>
		private void Reset() {
			this.collider=GetComponent<Collider>();
			this.rigidbody=GetComponent<Rigidbody>();
		}

		protected virtual void Awake() {
			if(this.trailEffectPrefab != null) {
				// The trail is parented to the piece so that it follows the piece's movement.
				var newEffect=GameObject.Instantiate(trailEffectPrefab, this.transform);
				newEffect.transform.position=this.transform.position;
				newEffect.transform.rotation=this.transform.rotation;
				this.trailEffect=newEffect.GetComponent<ParticleSystem>();
			}
		}

		protected virtual void OnEnable() {
			if(this.trailEffect != null) { trailEffect.Play(); }
			this.rigidbody.isKinematic=false;
			this.rigidbody.useGravity=true;
			this.rigidbody.detectCollisions=true;
			if(this.collider != null) {
				this.collider.enabled=true;
			}
			// A fresh lifetime is drawn on each enable, so a pooled piece starts its countdown
			// over.
			this.timeToLive=GetRandomTimeToLive;
		}

		private void Update() {
			timeToLive-=Time.deltaTime;
			// The countdown keeps running after Stop, so a stopped piece stays on the ground until
			// it expires.
			if(timeToLive <= 0f) {
				if(this.prefabReference==null) {
					GameObject.Destroy(this.gameObject);
				} else {
					PoolsManager.ReleaseInstance(prefabReference, this.gameObject);
				}
			}
		}

		public void SetVelocity(Vector3 velocity) {
			this.rigidbody.velocity=velocity;
		}

		public event Action CollidedWithGround;

		public virtual void ApplyExplosiveForce() {	
			// Horizontal magnitudes run from 0.5 to 5 with random signs, and the vertical
			// magnitude runs from 1 to 4 and always points upward. All three are multiplied by
			// 10000.
			float xSign=WPUtils.RandomSign() * UnityEngine.Random.Range(0.5f, 5f);
			float zSign=WPUtils.RandomSign() * UnityEngine.Random.Range(0.5f, 5f);
			float ySign=UnityEngine.Random.Range(1f, 4f); 
			var force=new Vector3(xSign*10000, ySign*10000, zSign*10000);
			ApplyExplosiveForce(force);
		}

		protected void ApplyExplosiveForce(Vector3 force) {
			// The impulse is applied at a point near the body given by RandomizeCircular(3).
			// Pushing off the center of mass also spins the piece.
			this.rigidbody.AddForceAtPosition(force,
				this.rigidbody.position.RandomizeCircular(3),
				ForceMode.Impulse);
		}

		public virtual void Stop() {
			if(this.trailEffect != null) { trailEffect.Stop(); }
			this.rigidbody.velocity=Vector3.zero;
			this.rigidbody.isKinematic=true;
			this.rigidbody.useGravity=false;
			this.rigidbody.detectCollisions=false;
			if(this.collider != null) {
				this.collider.enabled=false;
			}
			SpawnEffects();
			MapDamageManager.active.ApplyMapDamage(this.transform.position, mapDamage, false);
			if(groundHitSound != null) {
				SoundEffectsManager.active.PlaySound(groundHitSound, this.transform.position, true);
			}
		}

		private void OnCollisionEnter(Collision collision) {
			// After Stop, detectCollisions and the collider are off, so a second ground hit does
			// not arrive.
			if(!this.isActiveAndEnabled) return;
			Stop();
			// Listeners are told only after the effects, damage and sound are done.
			CollidedWithGround?.Invoke();
		}

		private void SpawnEffects() {
			for(int i = 0; i < hitEffects.Count; i++) {
				var record=hitEffects[i];
				// Effect count
				var effectCount=record.countRange.randomValue;
				for(int j = 0; j < effectCount; j++) {
					// Each effect is placed at a ground-aligned position below a random point
					// within spawnRange of the piece.
					var randomPos=MapHeightQueries.GetAlignedPosition(this.transform.position.RandomizeCircular(record.spawnRange), false);
					PoolsManager.Instantiate(record.effect, randomPos, Quaternion.identity, null, true);
				}
			}
		}
	}
}
