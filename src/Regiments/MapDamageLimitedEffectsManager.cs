/*
 * Spawns decorative effect prefabs at map damage points under per-entry limits on chance,
 * cooldown, count, cover type and spacing. Each serialized parameter set gets one runtime record
 * built in Awake that holds a cooldown timer and a list of recent spawn positions with remaining
 * lifetimes. SceneUpdate ages those timers every frame, and TrySpawnLimitedEffects, called by the
 * map damage code, checks each record independently and may spawn one effect per record per call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using meldefen.ComputeShaderProcessors;
using meldefen.Mapping;
using meldefen.Regiments.SaveStates;

namespace meldefen.Regiments
{
    /// <summary>
    /// spawning limited effects where map damage occurs
    /// </summary>
    public class MapDamageLimitedEffectsManager : SceneBehaviour
    {
        [NonSerialized] private static SceneSingletonAccessor<MapDamageLimitedEffectsManager> ia = new SceneSingletonAccessor<MapDamageLimitedEffectsManager>();
        public static MapDamageLimitedEffectsManager active => ia.instance;

        public List<LimitedEffectsParams> limitedEffectsParameters;
        List<LimitedEffectsRecord> limitedEffectRecords;

        #region runtime

        protected override void Awake()
        {
            base.Awake();

            // Records are built in the same order as limitedEffectsParameters, one per entry, so a
            // null entry throws from the record constructor.
            limitedEffectRecords = new List<LimitedEffectsRecord>();
            foreach (var p in limitedEffectsParameters)
                limitedEffectRecords.Add(new LimitedEffectsRecord(p));
        }

        protected override void SceneUpdate()
        {
            base.SceneUpdate();

            for (int ii = 0; ii < limitedEffectRecords.Count; ii++)
            {
                var record = limitedEffectRecords[ii];

                // Cooldown counts down in seconds of frame time and is clamped so it never goes
                // below zero.
                record.delayTimer = Mathf.Max(0, record.delayTimer - Time.deltaTime);
                for (int o = 0; o < record.spawnedInstances.Count; o++)
                    record.spawnedInstances[o] = (record.spawnedInstances[o].position, record.spawnedInstances[o].time - Time.deltaTime);
                // An expired spawn frees its slot in the count limit and stops blocking nearby
                // spawns.
                record.spawnedInstances.RemoveAll(i => i.time <= 0);
            }
        }

        public void TrySpawnLimitedEffects(Vector3 position)
        {
            for (int ii = 0; ii < limitedEffectRecords.Count; ii++)
            {
                var record = limitedEffectRecords[ii];
                var param = record.parameters;

                // With chance 0.05 roughly one call in twenty passes this roll; the cheap checks
                // run before the map lookup below.
                if (UnityEngine.Random.value > param.chance) continue;
                if (record.delayTimer > 0) continue;
                if (record.spawnedInstances.Count >= param.limit) continue;

                MobilityMap.active.GetData(position, out var mobility, out var cover);
                // The effect spawns only where the map's cover at the point equals the configured
                // cover, for example forest by default.
                if (cover != param.allowedCover) continue;

                // Spacing uses horizontal distance only, so with proxLimit 100 a point 80 units
                // away sideways is rejected whatever the height difference.
                if (record.spawnedInstances.Exists(i => i.position.XZDistTo(position) <= param.proxLimit)) continue;

                WPUtils.Instantiate(param.prefabs.GetRandom(), position, WPUtils.RandomHorizontalRotation(), transform);
                // Each spawn stays counted for three times the cooldown: with minDelay 30 the
                // cooldown ends after 30 seconds but the slot is held for 90, so with limit 3 no
                // more than three spawns per record are active within any 90-second span.
                record.spawnedInstances.Add((position, param.minDelay * 3));
                record.delayTimer = param.minDelay;
            }
        }

        #endregion

        [Serializable]
        public class LimitedEffectsParams
        {
            public List<GameObject> prefabs;
            [Range(1, 10)] public int limit = 3;
            public float proxLimit = 100;
            public float minDelay = 30;
            public float chance = 0.05f;
            public eCover allowedCover = eCover.Forest;
        }

        public class LimitedEffectsRecord
        {
            public LimitedEffectsParams parameters;
            public float delayTimer;

            /// <summary>
            /// Positions and remaining lifetimes in seconds of recently spawned effects; entries
            /// are removed when the lifetime reaches zero.
            /// </summary>
            public List<(Vector3 position, float time)> spawnedInstances;

            public LimitedEffectsRecord(LimitedEffectsParams parameters)
            {
                this.parameters = parameters ?? throw new ArgumentNullException(nameof(parameters));
                this.spawnedInstances = new List<(Vector3, float)>();
            }
        }
    }
}
