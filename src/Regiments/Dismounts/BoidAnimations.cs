/*
 * Handles boid corpses and vehicle boid model cleanup. SpawnDeadBoid takes a pooled corpse from
 * the dead-boid pool at the living boid's position and facing. It copies the boid's three random
 * appearance values to the corpse's MPI updater and plays a death animation for a random
 * direction. It then parents the corpse under the wreck-pieces marker. Each frame the corpse waits
 * 25 seconds, sinks for 8 more, then returns itself to the pool under the prefab ID stored by
 * Init. VehBoidDrawController returns its model instances to the pools when it is destroyed.
 */
using meldefen.Regiments.Dismounts.Rigging;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Dismounts
{
    public class DeadBoidController : MonoBehaviour
    {
        [SerializeField]
        protected BoidAnimator animator;
        [SerializeField]
        protected BoidMPIUpdater mpi;
        [SerializeField]
        protected int prefabID;

        /// <summary>
        /// Seconds since the last PlayDeathStuff; reset there so a reused pooled instance restarts
        /// its full stay and sink cycle.
        /// </summary>
        float lifetime;

        const float stayPeriod = 25f;
        const float sinkPeriod = 8f;

        public void Init(GameObject deadTemplatePrefab, BoidAnimator animator, BoidMPIUpdater mpi)
        {
            // The pool release in Update is keyed by this ID, so Init must run before the corpse's
            // lifetime expires.
            this.prefabID = deadTemplatePrefab.GetInstanceID();
            this.animator = animator;
            this.mpi = mpi;
        }

        public void PlayDeathStuff()
        {
            lifetime = 0f;

            int deathAnim = SelectAnimHash(AnimSets.animSet_Death);
            animator.Play(deathAnim, 0);
        }

        protected virtual int SelectAnimHash(BoidAnimSet animSet)
        {
            int xDir = 0;
            int yDir = 0;
            // Picks one of four cardinal directions with equal chance, so exactly one of xDir and
            // yDir is nonzero, for example case 2 gives (0, 1).
            switch (Random.Range(0, 4))
            {
                case 0: xDir = 1; break;
                case 1: xDir = -1; break;
                case 2: yDir = 1; break;
                case 3: yDir = -1; break;
            }

            return animSet.SelectAnim(xDir, yDir);
        }

        void Update()
        {
            lifetime += Time.deltaTime;
            if (lifetime > stayPeriod)
            {
                // Sinking lasts 8 seconds at 0.25 units per second, so the corpse ends 2 units
                // lower before it is released.
                if (lifetime <= (stayPeriod + sinkPeriod))
                {
                    transform.position += Vector3.down * 0.25f * Time.deltaTime;
                }
                else
                {
                    PoolsManager.active.deadBoidPool.ReleaseInstance(prefabID, this.gameObject);
                }
            }
        }

        public static DeadBoidController SpawnDeadBoid(BoidCore boid)
        {
            var deadBoidController = PoolsManager.active.deadBoidPool.Instantiate(boid.visualRig.deadTemplate, boid.data.position, boid.data.faceRot, null);

            var source = boid.mpi;
            var deadBoidMPI = deadBoidController.GetComponentInChildren<BoidMPIUpdater>();
            // Copying the living boid's random values gives the corpse the same body, helmet and
            // skin variation.
            deadBoidMPI.Init(source.bodyRng, source.helmetRng, source.skinRng);

            deadBoidController.PlayDeathStuff();

            deadBoidController.gameObject.transform.parent = StructMarkerManager.GetGO(eStructureMarkers.WreckPieces, false).transform;

            return deadBoidController;
        }
    }

    public class VehBoidDrawController : MonoBehaviour
    {
        protected List<GameObject> models;

        public void Init(List<GameObject> models)
        {
            this.models = models;
        }

        private void OnDestroy()
        {
            // The pools manager may already be gone during scene teardown; releasing is skipped
            // then, as it is when Init never set the list.
            if (NullChecks.isNotNull(PoolsManager.active) && NullChecks.isNotNull(models))
            {
                models.ForEach(m =>
                {
                    PoolsManager.ReleaseInstance(m);
                });
            }
        }
    }
}
