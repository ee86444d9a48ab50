/*
 * Queues impact reactions on a terrain piece and resolves them each frame. On scene activation it
 * finds the child MeshCollider and registers with TerrainReactionManager, which routes impacts on
 * that collider here. A coroutine then processes the queue at each end of frame and clears it, so
 * every queued reaction is handled once. Handling may spawn pooled fires under a TerrainReaction
 * folder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments
{
    public class TerrainReactionController : SceneBehaviour
    {
        public TerrainReactionParameters parameters;
        public MeshCollider terrainCollider { get; private set; }
        private List<ImpactReaction> impactReactions;

        private GameObject folder;

        protected override void OnSceneActivated()
        {
            base.OnSceneActivated();
            folder = LazyInit.FindOrInitObjectInGameplayFolder("TerrainReaction");
            impactReactions = new List<ImpactReaction>();
            terrainCollider = GetComponentInChildren<MeshCollider>();
            TerrainReactionManager.active.RegisterTRC(this);
            StartCoroutine(ResolveCoroutine());
        }

        public void AddImpactEvent(ImpactReaction impactReaction)
        {
            impactReactions.Add(impactReaction);
        }

        IEnumerator ResolveCoroutine()
        {
            WaitForEndOfFrame wef = new WaitForEndOfFrame();
            while (true)
            {
                ResolveImpactReactions();
                yield return wef;
            }
        }

        void ResolveImpactReactions()
        {
            for (int i = 0; i < impactReactions.Count; i++)
            {
                ImpactReaction impactReaction = impactReactions[i];
                // Fires need startFires, a firePrefab, and a roll above 0.8, which is about a 20%
                // chance.
                if (impactReaction.startFires && parameters.firePrefab != null && Random.value > 0.8f)
                {
                    // Radius 20 gives Random.Range(1, 5), floored to mostly 1 to 4 fires; radius 8
                    // or less gives Range(1, 2), so almost always one fire.
                    int count = Mathf.FloorToInt(Random.Range(1f, Mathf.Max(2f, impactReaction.radius / 4f)));
                    for (int j = 0; j < count; j++)
                    {
                        GameObject fire = PoolsManager.Instantiate(parameters.firePrefab, impactReaction.position.RandomizeCircular(impactReaction.radius), Quaternion.identity, null, true);
                        fire.transform.SetParent(folder.transform);
                    }
                }
            }
            // Clearing after the loop drops every reaction, including those that spawned nothing.
            impactReactions.Clear();
        }
    }

    /// <summary>
    /// The manager replaces position with the terrain hit point before queuing.
    /// </summary>
    public class ImpactReaction
    {
        public Vector3 position;
        public float radius;
        public bool startFires;

        public ImpactReaction(Vector3 position, float radius, bool startFires = true)
        {
            this.position = position;
            this.radius = radius;
            this.startFires = startFires;
        }
    }
}
