/*
 * Emits fog particles one at a time at positions drawn from a pool of random play-area points,
 * baked in Start with a pool size set by the map area. Update accumulates a fractional emission
 * budget scaled by blendValue, so low rates still emit across several frames.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

namespace meldefen.Regiments.Atmospehrics {
	public class FogWeatherEffect : MonoBehaviour, IBlendable {
		#region  Properties
		public float blendValue { get; set; }
		#endregion

		#region Data
		public float emissionRate = 100;
		#endregion


		ParticleSystem psys;
		ParticleSystem.EmitParams eps;
		Vector3[] positions;

		const int bakedPosCountPer1sqKm = 500;

		int bakedPosCount;

		#region Lifecycle
		void Start() {
			// Area in square kilometres, e.g. a 4000 m by 3000 m play area gives 12 and so 6000
			// baked points.
			int areaKm = Mathf.RoundToInt(MapInfo.playWidth / 1000 * MapInfo.playLength / 1000);

			bakedPosCount = bakedPosCountPer1sqKm * areaKm;
			positions = new Vector3[bakedPosCount];

			for(int i = 0; i < bakedPosCount; i++) {
				positions[i] = MapInfo.GetRandomPlayPoint(true);
			}

			psys = GetComponentInChildren<ParticleSystem>();
			eps = new ParticleSystem.EmitParams();
		}

		float emitVal = 0;

		void Update() {
			emitVal += this.emissionRate * this.blendValue * Time.deltaTime;

			// Only whole particles are emitted and the remainder carries over, e.g. a budget of
			// 0.8 emits nothing, and 1.6 on the next frame emits one and keeps 0.6.
			var emitCount = Mathf.FloorToInt(emitVal);
			emitVal -= emitCount;


			// The bakedPosCount check keeps Random.Range off an empty pool when the area rounds to
			// zero.
			for(int j = 0; j < emitCount && bakedPosCount > 0; j++) {
				int i = Random.Range(0, bakedPosCount);
				eps.position = positions[i];
				psys.Emit(eps, 1);
			}

		}
		#endregion

		#region Methods
		/// <summary>
		/// Replaces 50 pooled positions every half second, wrapping around the pool with the
		/// modulo.
		/// </summary>
		IEnumerator PositionUpdate() {
			WaitForSeconds wfs = new WaitForSeconds(0.5f);
			int counter = 0;
			while(true) {
				for(int i = 0; i < 50; i++) {
					positions[counter] = MapInfo.GetRandomPlayPoint(true);
					counter = (counter + 1) % bakedPosCount;
				}

				yield return wfs;
			}
		}
		#endregion

		#region Handlers
		#endregion
	}
}
