/*
 * Applies damage at map positions by making nearby reactive props react, writing the damage into a
 * compute-shader-backed map texture, optionally queuing impact particles, and logging significant
 * impacts. The shader helper is created in Awake from the serialized shader and resolution and
 * released on destroy, while SceneUpdate fades disturbance over time. Logged impacts with fire may
 * also trigger the limited effects manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using meldefen.ComputeShaderProcessors;
using meldefen.Mapping;
using meldefen.Mapping.PropAreaConstruction;
using meldefen.Regiments.SaveStates;

namespace meldefen.Regiments
{
	/// <summary>
	/// processing map damage
	/// </summary>
	public class MapDamageManager : SceneBehaviour
	{
		[NonSerialized] private static SceneSingletonAccessor<MapDamageManager> ia = new SceneSingletonAccessor<MapDamageManager>();
		public static MapDamageManager active => ia.instance;

		public ComputeShader computeShader;
		protected MapDamageCSP mapDamageCSP;

		/// <summary>
		/// Resolution of the damage texture handed to the shader helper; the Range attribute limits
		/// it to 1 to 20 in the inspector.
		/// </summary>
		[UnityEngine.Range(1, 20)] public int metersPerPixel = 5;
		public float disturbFadeSpeed = 1.0f;
        public float trampleFadeSpeed = 0.002f;

		public bool debugDraw = false;

		/// <summary>
		/// group of raycasts
		/// </summary>
        RaycastHit[] raycastHits;

        public List<MapDamageRecord> mdrs { get; protected set; }

        #region runtime

        protected override void Awake()
		{
			base.Awake();

			mapDamageCSP = new MapDamageCSP(computeShader, metersPerPixel);

			// Fixed buffer for the non-allocating sphere cast, so at most this many prop hits are
			// processed per damage call.
			raycastHits = new RaycastHit[3000];
			// Preallocated capacity for the impact log to limit list growth as records accumulate.
			mdrs = new List<MapDamageRecord>(36000);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			mapDamageCSP?.ReleaseResources();
		}

		private void OnGUI()
		{
			if (!debugDraw) return;

			mapDamageCSP.OnGUI();
		}

		protected override void SceneUpdate()
		{
			base.SceneUpdate();

			mapDamageCSP.UpdateDisturbance(disturbFadeSpeed, trampleFadeSpeed);
		}

        public void ApplyMapDamage(Vector3 position, float radius, float value01, bool spawnImpactParticles, bool startFires, bool castForProps = true)
        {
            // Convenience overload that builds uniform damage values from one strength, with the
            // third value at half strength; this path never marks the impact as important.
            ApplyMapDamage(position, new MapDamageData(new MapDamageValues(value01, value01, value01 * 0.5f, value01), radius, spawnImpactParticles, startFires, castForProps, false), false);
        }

        public void ApplyMapDamage(Vector3 position, MapDamageData data, bool important = false)
		{
            // Off-map positions are ignored completely, including prop reactions and logging.
            if (!MapInfo.IsPointOnMap(position)) return;

            position = MapHeightQueries.GetCoarseAlignedPosition(position);

            if (data.castForPropEffects && data.radius > 0.1f && !RENDERINGOVERRIDES.DISABLE_PROJ_EFFECTS)
            {
                // The sphere starts 5 units above the snapped point and sweeps 5 units down, with
                // its radius enlarged by a quarter, so props slightly outside the nominal radius
                // also react.
                int hitCount = Physics.SphereCastNonAlloc(position + Vector3.up * 5, data.radius * 1.25f, Vector3.down, raycastHits, 5, GLOBALS.LAYER_PROPREACTION_BIT_MASK);
                for (int ii = 0; ii < hitCount; ii++)
                {
                    var prc = raycastHits[ii].collider.GetComponent<PropReactionCore>();
                    if (prc != null) prc.React(data.values, data.doSilentCast);

                    var dlm = raycastHits[ii].collider.GetComponent<DestructibleLightModule>();
                    if (dlm != null) dlm.React(data.values, data.doSilentCast);
                }
            }

            float divF = 1.5f;
            // The texture write uses a smaller radius than the prop cast: a radius of 6 writes
            // with 4.
            mapDamageCSP.ApplyMapDamage(position, data.radius / divF, data.values, data.useFlatValue);

            if (data.spawnImpactParticles) TerrainReactionManager.active.AddImpactEvent(new ImpactReaction(position, data.radius, data.startFires));

            // Because && binds tighter than ||, an impact is logged if it is important, or if its
            // radius is at least 4 and damage or dirt exceeds 0.5; a radius 3 hit at full damage
            // is not logged unless important.
            if (important || data.radius >= 4 && (data.values.damage > 0.5 || data.values.dirt > 0.5))
            {
                mdrs.Add(new MapDamageRecord(position, data.radius, data.values.damage, data.values.dirt));
                if (data.startFires) MapDamageLimitedEffectsManager.active.TrySpawnLimitedEffects(position);
            }
        }

		public RenderTexture GetCurrentRT()
		{
			return mapDamageCSP.renderTexture;
		}

		#endregion
	}
}
