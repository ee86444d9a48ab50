/*
 * Plays a unit's death effects once, either as soon as Init is called or on the first collision
 * reported by the given RigidbodyEvents, depending on the data's play moment. DoDeathEffects picks
 * one DeathEffect, plays its sound, spawns its particle prefabs together with map and area damage
 * at the turret marker (or the hull marker when there is no turret), and adds wreck pieces and
 * decals around the hull when the effect asks for them. When the chosen effect blows up and a
 * turret exists, a coroutine frees the turret's rigidbody, throws it with an impulse and freezes
 * it again later. Init has to run before anything else, because every step reads the fields it
 * sets.
 */
using meldefen.Regiments.Audio;
using meldefen.Regiments.Commanders;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

namespace meldefen.Regiments.Units.Rigging
{
    public class DeathEffectPlayer : MonoBehaviour
    {
        /// <summary>
        /// Stays at its default until DoDeathEffects runs, then holds the effect that was actually
        /// played.
        /// </summary>
        public DeathEffect selectedEffect { get; protected set; }

        private DeathEffectsData ded;
        private RigidbodyEvents rbEvents;
        private Commander unitOwner;

        public void Init(Commander unitOwner, DeathEffectsData ded, RigidbodyEvents rbEvents = null)
        {
            // The fields are assigned before the Immediate branch because DoDeathEffects reads ded
            // and unitOwner straight away.
            this.unitOwner = unitOwner;
            this.ded = ded;
            this.rbEvents = rbEvents;

            if (ded.playMoment == DeathEffectsData.ePlayMoment.Immediate)
            {
                DoDeathEffects();
                return;
            }
            else if (ded.playMoment == DeathEffectsData.ePlayMoment.OnStop)
            {
                // For OnStop nothing plays yet; the first collision the rigidbody reports triggers
                // the effects.
                rbEvents.CollisionEnter += CollisionEnterHandler;
            }

            return;
        }

        private void CollisionEnterHandler(Collision collision)
        {
            DoDeathEffects();

            // Detaching after the first call means later collisions never replay the effects.
            rbEvents.CollisionEnter -= CollisionEnterHandler;
        }
        private void OnDestroy()
        {
            // Covers an object destroyed before any collision happened, so the event no longer
            // points at this component.
            if (NullChecks.isNotNull(rbEvents))
            {
                rbEvents.CollisionEnter -= CollisionEnterHandler;
            }
        }

        private void DoDeathEffects()
        {
            selectedEffect = ded.effects.GetRandom();
            // The random pick is replaced by the first effect with shouldBlowUp only when the list
            // holds one; otherwise the random pick stays.
            if (RENDERINGOVERRIDES.ALWAYS_BLOWUP)
            {
                if (ded.effects.Exists(e => e.shouldBlowUp))
                {
                    selectedEffect = ded.effects.Find(e => e.shouldBlowUp);
                }
            }

            var carcassPart = ModelPartMarker.FindMarker(this.gameObject, ModelPart.eModelPart.hull);
            var turretPart = ModelPartMarker.FindMarker(this.gameObject, ModelPart.eModelPart.turret);

            PlayDeathSound(selectedEffect);

            // Particles, damage and the blow-up use the turret when it exists; wreck pieces and
            // decals below always use the hull.
            if (turretPart != null)
            {
                SpawnSpecialEffects(turretPart.gameObject, selectedEffect);

                if (selectedEffect.shouldBlowUp)
                {
                    StartCoroutine(BlowUpCoroutine(turretPart.gameObject, selectedEffect));
                }
            }
            else
            {
                SpawnSpecialEffects(carcassPart.gameObject, selectedEffect);
            }

            if (selectedEffect.spawnWreckPieces)
            {
                SpawnWreckPieces(carcassPart.gameObject, selectedEffect);
            }

            if (selectedEffect.spawnDecals)
            {
                SpawnDecals(carcassPart.gameObject, selectedEffect);
            }
        }

        private void PlayDeathSound(DeathEffect deathEffect)
        {
            if (deathEffect.sound != null)
            {
                SoundEffectsManager.active.PlaySound(deathEffect.sound, transform, true);
            }
        }
        private void SpawnSpecialEffects(GameObject deadObject, DeathEffect deathEffect)
        {
            // This early return also skips the map damage and area damage further down, not only
            // the particle prefabs.
            if (RENDERINGOVERRIDES.DISABLE_PROJ_EFFECTS)
            {
                return;
            }

            var detachedFolder = StructMarkerManager.GetGO(eStructureMarkers.DetachedEffects);

            foreach (var effect in deathEffect.effectPrefabs)
            {
                // Each prefab gets its own random offset within a radius of 1 around the part,
                // turned into a 3D offset by _To3D_XZ.
                var spawnPos = deadObject.transform.position + Random.insideUnitCircle._To3D_XZ();
                var newEffect = Object.Instantiate(effect.gameObject, spawnPos, effect.gameObject.transform.rotation, detachedFolder.transform);
                // Following only the position keeps effects attached to a turret that is thrown by
                // BlowUpCoroutine, while keeping the prefab's own rotation.
                if (ded.followPart)
                {
                    var follower = newEffect.AddComponent<FollowTransform>();
                    follower.targetTransform = deadObject.transform;
                    follower.followRotation = false;
                }
            }

            MapDamageData mdd = new MapDamageData(new MapDamageValues(1f, 1f, 0f, 1f), deathEffect.mapDamageRadius, true, true, true);

            MapDamageManager.active.ApplyMapDamage(deadObject.transform.position, mdd, true);

            if (deathEffect.areaDamage != null)
            {
                deathEffect.areaDamage.SpawnAD(deadObject.transform.position, unitOwner);
            }
        }
        private void SpawnWreckPieces(GameObject deadObject, DeathEffect deathEffect)
        {
            if (RENDERINGOVERRIDES.DISABLE_PROJ_EFFECTS)
            {
                return;
            }

            var wreckFolder = StructMarkerManager.GetGO(eStructureMarkers.WreckPieces).transform;

            // The number of pieces is drawn again for every death, and each piece then picks its
            // own random prefab.
            int wreckCount = deathEffect.wreckCount.randomInclCeil;

            for (int i = 0; i < wreckCount; ++i)
            {
                // Each piece starts within 1.5 units of the hull centre with a random rotation.
                var pos = deadObject.transform.position + (UnityEngine.Random.insideUnitSphere * 1.5f);
                var rot = UnityEngine.Random.rotation;

                var wreckPrefab = deathEffect.wreckPieces.GetRandom();
                var wreck = PoolsManager.Instantiate(wreckPrefab, wreckFolder);

                wreck.transform.position = pos;
                wreck.transform.rotation = rot;

                var controller = wreck.GetComponentInChildren<WreckPieceController>();
                // Records the prefab this pooled instance was made from before the explosive force
                // is applied.
                controller.prefabReference = wreckPrefab;
                controller.ApplyExplosiveForce();
            }
        }
        private void SpawnDecals(GameObject deadObject, DeathEffect deathEffect)
        {
            // The decal is placed near the hull centre, randomized by 0.2 via RandomizeCircular.
            var pos = deadObject.transform.position.RandomizeCircular(0.2f);
            DeferredDecalCullManager.active.AddWreck(deathEffect.decals.GetRandom(), pos);
        }

        /// <summary>
        /// Without a Rigidbody on the turret nothing happens. Otherwise the coroutine waits
        /// 0.05–0.1 s, adds the optional flame trail as a child of the turret, makes the body fully
        /// dynamic with cleared velocity and reset mass properties, and applies one impulse. Each
        /// horizontal component is a random sign times 0.6–1.0 times 100000; for example, sign -1
        /// and 0.8 give -80000. The impulse acts at a point randomized around the body by
        /// RandomizeCircular(3), which adds spin. After 12 s the body is made kinematic again, so
        /// it stays where it landed.
        /// </summary>
        private IEnumerator BlowUpCoroutine(GameObject deadObject, DeathEffect deathEffect)
        {
            var rigidBody = deadObject.GetComponent<Rigidbody>();

            if (rigidBody == null)
            {
                yield break;
            }

            yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f, 0.1f));

            if (deathEffect.turretFlameTrail != null)
            {
                PoolsManager.Instantiate(deathEffect.turretFlameTrail, deadObject.transform.position, Quaternion.identity, deadObject.transform);
            }

            rigidBody.isKinematic = false;
            rigidBody.constraints = RigidbodyConstraints.None;
            rigidBody.detectCollisions = true;
            rigidBody.useGravity = true;
            rigidBody.velocity = Vector3.zero;
            rigidBody.ResetCenterOfMass();
            rigidBody.ResetInertiaTensor();

            float rx = WPUtils.RandomSign() * UnityEngine.Random.Range(0.6f, 1.0f);
            float rz = WPUtils.RandomSign() * UnityEngine.Random.Range(0.6f, 1.0f);
            rigidBody.AddForceAtPosition(new Vector3(rx * 100000, UnityEngine.Random.Range(1, 2) * 100000, rz * 100000), rigidBody.position.RandomizeCircular(3), ForceMode.Impulse);

            yield return new WaitForSeconds(12);

            rigidBody.isKinematic = true;
            yield break;
        }
    }
}
