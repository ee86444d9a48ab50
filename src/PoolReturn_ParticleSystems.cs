/*
 * Sends an effect object back to its pool once every ParticleSystem found under it has stopped
 * playing and holds no live particles, checked each frame. Start gathers the systems and the
 * InstanceIDComponent that identifies the source pool. Without that component, the object is
 * destroyed instead.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen {
    public class PoolReturn_ParticleSystems : MonoBehaviour
    {
        public List<ParticleSystem> particleSystems;
        protected InstanceIDComponent iid;

        private void Awake()
        {
            // The search includes this object itself, so a count above one means another
            // PoolReturn component sits on this object or one of its descendants.
            var poolComps = GetComponentsInChildren<PoolReturn_ParticleSystems>(true).ToList();
            if (poolComps.Count > 1)
            { throw new UnityException("Nested PoolReturn components detected on " + gameObject.name); }
        }

        private void Start()
        {
            // Inactive children are left out, because includeInactive is not passed here.
            particleSystems = GetComponentsInChildren<ParticleSystem>().ToList();
            iid = GetComponent<InstanceIDComponent>();
        }

        void Update()
        {
            bool isInstacneFinished = true;
            // An empty list leaves the flag true, so such an object is released on its first
            // Update.
            for (int i = 0; i < particleSystems.Count; i++)
            {
                if (particleSystems[i].isPlaying || particleSystems[i].particleCount > 0)
                { isInstacneFinished = false; }
            }
            if (isInstacneFinished)
            { Release(); }
        }

        protected virtual void Release()
        {
            if (iid != null)
            { PoolsManager.ReleaseInstance(iid.sourceID, gameObject); }
            else
            { Destroy(gameObject); }
        }
    }
}
