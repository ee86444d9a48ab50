/*
 * Drives all of a projectile's visuals. It spawns attached prefabs and caches every child
 * renderer, trail, particle system, light and line helper. Everything starts hidden. On placement
 * it shows the projectile body and a muzzle shot effect, but only if the global override allows
 * effects and DrawCheck passes. On reaching the target it hides the body, fades the trails over
 * core.destroyTimeout and turns off the lights. Trail renderers and particle emission are switched
 * off only in OnDisable.
 */
using System.Collections.Generic;
using meldefen.Fadeables;
using meldefen.Regiments.InstancedDrawers;
using UnityEngine;

namespace meldefen.Regiments.Projectiles
{
    public class ProjectileEffects_Basic : ProjectileModuleBase
    {
        /// <summary>
        /// Muzzle effect, spawned from the shots pool each time a displayed projectile is placed.
        /// </summary>
        public GameObject shotPrefab;
        /// <summary>
        /// When true, and core.spawnTransform exists, the spawned shot effect follows that
        /// transform.
        /// </summary>
        public bool attachShot = true;
        /// <summary>
        /// Camera-distance cutoff for visuals; -1 turns the check off.
        /// </summary>
        [Range(-1, 2000)] public float shotNoDrawDist = -1;
        public bool hasGunRecoil;

        public bool isShotDisplayed { get; protected set; }
        public bool isProjDisplayed { get; protected set; }

        bool hasShotPrefab;

        /// <summary>
        /// Prefabs spawned once as children in Awake. Their components are picked up by the cached
        /// arrays below.
        /// </summary>
        public List<GameObject> attachedPrefabs = new List<GameObject>();
        List<GameObject> attachedInstances = new List<GameObject>();

        LineRenderer[] lineRenderers;
        ProjectileLRHelper[] lineHelpers;
        TrailRenderer[] trailRenderers;
        ParticleSystem[] particleSystems;
        TrailFader[] projectileTrails;
        InstancedLight[] projectileLights;
        MeshRenderer[] meshRenderers;
        RendererBase[] uprs;

        protected override void Awake()
        {
            base.Awake();

            if (!RENDERINGOVERRIDES.DISABLE_PROJ_EFFECTS)
            {
                //spawn attached
                for (int i = 0; i < attachedPrefabs.Count; i++)
                {
                    // Spawned before the component arrays are filled, so their renderers and
                    // trails are included in the hide and show loops.
                    GameObject att = PoolsManager.Instantiate(attachedPrefabs[i], transform.position, transform.rotation, transform);
                    attachedInstances.Add(att);
                }
            }

            hasShotPrefab = shotPrefab != null;

            ///////////
            lineRenderers = GetComponentsInChildren<LineRenderer>();
            // Component lists are captured once; children added after Awake are not toggled.
            lineHelpers = GetComponentsInChildren<ProjectileLRHelper>();
            trailRenderers = GetComponentsInChildren<TrailRenderer>();
            particleSystems = GetComponentsInChildren<ParticleSystem>();
            projectileTrails = GetComponentsInChildren<TrailFader>();
            projectileLights = GetComponentsInChildren<InstancedLight>();
            meshRenderers = GetComponentsInChildren<MeshRenderer>();
            uprs = GetComponentsInChildren<RendererBase>();
            ///////////

            HideCore();
            // Everything starts hidden, so nothing draws until OnPlaced decides to show it.
            HideAux();
        }

        protected void OnDisable()
        {
            // Clears trails and stops emission when the object is disabled, so that a reused
            // instance does not carry over an old trail.
            HideAux();
        }

        public override void OnPlaced(bool isTargetValid)
        {
            base.OnPlaced(isTargetValid);

            // DrawCheck is called only once per placement, because ProjectileEffects_HideChance
            // advances a counter inside it.
            bool drawCheck = DrawCheck();
            // The shot effect also needs a shot prefab; the projectile body does not.
            isShotDisplayed = (hasShotPrefab && !RENDERINGOVERRIDES.DISABLE_PROJ_EFFECTS) && drawCheck;
            isProjDisplayed = !RENDERINGOVERRIDES.DISABLE_PROJ_EFFECTS && drawCheck;

            if (isProjDisplayed) { DisplayProjectile(); }
            if (isShotDisplayed) { SpawnShotEffect(); }
        }

        protected virtual bool DrawCheck()
        {
            // With the default of -1, this always passes. Otherwise the projectile must be
            // strictly closer than shotNoDrawDist to the main camera; for example, with a cutoff
            // of 500, a distance of 499 passes and 500 fails.
            return shotNoDrawDist == -1 || (position).DistTo(CameraMarkerManager.mainCamPos) < shotNoDrawDist;
        }

        /// <summary>
        /// Takes the shot effect from the pooled FollowTransform instances, placed at the
        /// projectile's current pose.
        /// </summary>
        void SpawnShotEffect()
        {
            //spawn shot prefab at spawnpos for spawntime
            FollowTransform ft = PoolsManager.active.shotsPool.Instantiate(shotPrefab, position, rotation);
            if (attachShot && core.spawnTransform != null) { ft.targetTransform = core.spawnTransform; }
        }

        public override void OnTargetReached()
        {
            base.OnTargetReached();

            // Only the body, line renderers and mesh renderers are hidden at impact. Trail
            // renderers and particles stay on so that the trails can fade.
            HideCore();

            FadeTrails();
            HideLights();
        }

        /// <summary>
        /// The projectile body: line renderers, mesh renderers and RendererBase components, which
        /// are forced hidden instead of disabled.
        /// </summary>
        protected virtual void HideCore()
        {
            for (int i = 0; i < lineRenderers.Length; i++) { lineRenderers[i].enabled = false; }
            for (int i = 0; i < meshRenderers.Length; i++) { meshRenderers[i].enabled = false; }
            for (int i = 0; i < uprs.Length; i++) { uprs[i].forceHide = true; }
        }

        protected virtual void HideAux()
        {
            // Clear() discards the points already recorded, so that a re-enabled trail does not
            // draw a streak from an old position.
            for (int i = 0; i < trailRenderers.Length; i++) { trailRenderers[i].enabled = false; trailRenderers[i].Clear(); }
            // Emission is switched off through the EmissionModule; particles already alive are
            // left to finish.
            for (int i = 0; i < particleSystems.Length; i++) { ParticleSystem.EmissionModule em = particleSystems[i].emission; em.enabled = false; }

            HideLights();
        }

        protected virtual void DisplayProjectile()
        {
            if (RENDERINGOVERRIDES.DISABLE_PROJ_EFFECTS) { return; }
            // Repeats the distance test directly instead of calling DrawCheck, so the counter used
            // by subclasses is not advanced twice.
            if (shotNoDrawDist != -1 && (position).DistTo(CameraMarkerManager.mainCamPos) >= shotNoDrawDist) { return; }

            for (int i = 0; i < meshRenderers.Length; i++) { meshRenderers[i].enabled = true; }
            for (int i = 0; i < uprs.Length; i++) { uprs[i].forceHide = false; }

            for (int i = 0; i < lineRenderers.Length; i++) { lineRenderers[i].enabled = true; }
            // Resets each line helper so that its line grows again from zero length.
            for (int i = 0; i < lineHelpers.Length; i++) { lineHelpers[i].OnPlaced(); }
            for (int i = 0; i < trailRenderers.Length; i++) { trailRenderers[i].enabled = true; }
            for (int i = 0; i < particleSystems.Length; i++) { ParticleSystem.EmissionModule em = particleSystems[i].emission; em.enabled = true; }

            // Trails fade in over 0.06 s instead of appearing at full strength.
            for (int i = 0; i < projectileTrails.Length; i++) { projectileTrails[i].FadeIn(0.06f); }
            for (int i = 0; i < projectileLights.Length; i++) { projectileLights[i].enabled = true; }
        }

        void FadeTrails()
        {
            // Trails fade out over the same timeout the core uses before the projectile is
            // removed.
            for (int i = 0; i < projectileTrails.Length; i++) { projectileTrails[i].FadeOut(core.destroyTimeout); }
        }

        void HideLights()
        {
            for (int i = 0; i < projectileLights.Length; i++) { projectileLights[i].enabled = false; }
        }
    }
}
