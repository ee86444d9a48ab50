/*
 * Keeps one instantiated BatchedParticleEmitter per effect prefab as a child of this object, keyed
 * by the prefab's instance ID, and emits particles through it. Awake builds the table,
 * instantiating each preWarmPrefabs entry up front, and writes each spawnable prefab's instance ID
 * into its BatchedParticleReference's iid.sourceID. Both Play overloads look up the record and, on
 * a miss, register the prefab on the spot and log a message before emitting. The scene's instance
 * is reached through active.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.GFX;

namespace meldefen.Regiments {
    public class BatchedParticleManager : SceneBehaviour {
        public List<GameObject> preWarmPrefabs;
        public List<GameObject> spawnablePrefabs;

        /// <summary>
        /// Maps a prefab's instance ID to its record; it is created in Awake, so registering and
        /// playing work only from then on.
        /// </summary>
        Dictionary<int, BatchedParticleRecord> dict;
        public static BatchedParticleManager active => ia.instance;
        static SceneSingletonAccessor<BatchedParticleManager> ia = new SceneSingletonAccessor<BatchedParticleManager>();

        protected override void Awake() {
            base.Awake();
            dict = new Dictionary<int, BatchedParticleRecord>();

            foreach (var p in preWarmPrefabs) {
                if (p == null) continue;
                Register(p);
            }

            foreach (var p in spawnablePrefabs) {
                if (p == null) continue;
                var bpRef = p.GetComponent<BatchedParticleReference>();
                bpRef.iid.sourceID = p.GetInstanceID();
            }
        }

        protected override void OnSceneSetUp() {
            base.OnSceneSetUp();
        }

        public void Register(GameObject effectPrefab) {
            var bpRec = MakeRecord(effectPrefab);
            // Dictionary.Add throws on a duplicate key, so each prefab may be registered once;
            // both Play overloads check ContainsKey before calling here.
            dict.Add(bpRec.guid, bpRec);
        }

        public void Play(BatchedParticleReference bpRef) {
            if (!dict.ContainsKey(bpRef.effectPrefabID)) {
                Register(bpRef.effectPrefab);
                Debug.Log($"BatchedParticle Prewarm Missed - {bpRef.gameObject.name}");
            }

            var bpRec = dict[bpRef.effectPrefabID];

            bpRec.bpe.Emit(bpRef.transform.position, bpRef.transform.rotation, bpRef.transform.localScale._Max());
        }

        public void Play(GameObject prefab, Vector3 position, Quaternion rotation, float scale = 1.0f) {
            // Uses the same key MakeRecord stores, so a prefab played this way shares its record
            // with any earlier registration of that prefab.
            int guid = prefab.GetInstanceID();

            if (!dict.ContainsKey(guid)) {
                Register(prefab);
                Debug.Log($"BatchedParticle Prewarm Missed - {prefab.name}");
            }

            var bpRec = dict[guid];
            bpRec.bpe.Emit(position, rotation, scale);
        }



        public class BatchedParticleRecord {
            public int guid;
            public GameObject prefab;
            public BatchedParticleEmitter bpe;
        }

        BatchedParticleRecord MakeRecord(GameObject effectPrefab) {
            // The copy is parented to the manager and reused for every later Play of this prefab.
            var prefabInstanceRoot = Object.Instantiate(effectPrefab, transform);
            var bpe = prefabInstanceRoot.GetComponent<BatchedParticleEmitter>();

            // The emitter must be on the root object of the prefab; a child emitter is not found.
            if (bpe == null)
                throw new UnityException("BatchedParticle Exception: No BatchedParticleEmitter found at prefab's root");

            return new BatchedParticleRecord() {
                prefab = effectPrefab,
                guid = effectPrefab.GetInstanceID(),
                bpe = bpe
            };
        }
    }
}
