/*
 * Collects the visual components of an object and optionally its children, including inactive
 * ones, into per-type lists and turns them on or off together. Caching runs at scene setup, at
 * post setup, or only on request, as whenToCache selects, and ends by hiding everything. Switch
 * skips calls that match the recorded state, while ForceSwitch always applies the state, caching
 * first if needed, and raises RenderingStateChanged before touching components. Another component,
 * such as PresentationBase, drives it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace meldefen.Regiments {
    public enum ePresentationForceEnabled {
        NA = -1,
        Disabled = 0,
        Enabled = 1
    }
    public class PresentationElements : SceneBehaviour {
        public enum eCachingMoment {
            SceneSetup,
            ScenePostSetup,
            Manual
        }

        /// <summary>
        /// Manual means neither scene hook caches; Cache, or the first ForceSwitch, must do it.
        /// </summary>
        public PresentationElements.eCachingMoment whenToCache = PresentationElements.eCachingMoment.SceneSetup;

        public bool cacheChildrenComponents = true;

        protected enum eRenderStatus {
            NA,
            NotRendered,
            Rendered
        }

        /// <summary>
        /// Starts at NA, which matches neither state, so the first Switch always applies.
        /// </summary>
        protected eRenderStatus isRendered;

        [SerializeField]
        protected List<Canvas> canvases;
        [SerializeField]
        protected List<CanvasGroup> canvasGroups;
        [SerializeField]
        protected List<MeshRenderer> mesheRenderers;
        [SerializeField]
        protected List<LineRenderer> lines;
        [SerializeField]
        protected List<ParticleSystem> particleSystems;
        [SerializeField]
        protected List<TrailRenderer> trailRenderers;
        [SerializeField]
        protected List<SkinnedMeshRenderer> skinnedMeshes;


        /// <summary>
        /// This event fires when the control class changes rendering state.
        /// </summary>
        public event System.Action<bool> RenderingStateChanged;

        public bool isCached;

        public override bool IS_UPDATE_RECEIVER => false;

        protected override void OnSceneSetUp() {
            base.OnSceneSetUp();

            if (!isCached && whenToCache == eCachingMoment.SceneSetup)
                Cache();
        }

        protected override void OnScenePostSetUp() {
            base.OnScenePostSetUp();
            if (!isCached && whenToCache == eCachingMoment.ScenePostSetup)
                Cache();
        }

        public virtual void Cache() {
            // Cache empties the lists so recaching replaces their contents, whereas Parse on its
            // own appends, letting components of other objects join.
            InitLists(true);

            Parse(gameObject, cacheChildrenComponents);

            // isCached is already true here, so ForceSwitch does not call Cache again.
            ForceSwitch(false);
        }

        public void Parse(GameObject go, bool searchInChildren = true) {
            // Creates lists only when they do not exist yet, keeping anything already collected.
            InitLists(false);

            canvases.AddRange(GetVisComponents<Canvas>(go, searchInChildren));
            canvasGroups.AddRange(GetVisComponents<CanvasGroup>(go, searchInChildren));
            mesheRenderers.AddRange(GetVisComponents<MeshRenderer>(go, searchInChildren));
            lines.AddRange(GetVisComponents<LineRenderer>(go, searchInChildren));
            particleSystems.AddRange(GetVisComponents<ParticleSystem>(go, searchInChildren));
            trailRenderers.AddRange(GetVisComponents<TrailRenderer>(go, searchInChildren));
            skinnedMeshes.AddRange(GetVisComponents<SkinnedMeshRenderer>(go, searchInChildren));

            isCached = true;
        }

        void InitLists(bool forceInit = false) {
            // Only canvases is tested because all lists are created together.
            if (canvases == null || forceInit) {
                canvases = new List<Canvas>();

                canvasGroups = new List<CanvasGroup>();

                mesheRenderers = new List<MeshRenderer>();

                lines = new List<LineRenderer>();

                particleSystems = new List<ParticleSystem>();

                trailRenderers = new List<TrailRenderer>();

                skinnedMeshes = new List<SkinnedMeshRenderer>();
            }
        }

        List<T> GetVisComponents<T>(GameObject go, bool searchInChildren) where T : Component{
            if (searchInChildren)
                return go.GetComponentsInChildren<T>(true).ToList();
            return go.GetComponents<T>().ToList();
        }

        public void Switch(bool state) {
            // E.g. Switch(true) while Rendered returns at once; the NA state never matches, so it
            // always proceeds.
            if (state && isRendered == eRenderStatus.Rendered
                || !state && isRendered == eRenderStatus.NotRendered)
                return;

            ForceSwitch(state);
        }

        public void ForceSwitch(bool state) {
            // Cache ends in ForceSwitch(false), after which this call goes on to apply the
            // requested state.
            if (!isCached)
                Cache();

            isRendered = state == true ? eRenderStatus.Rendered : eRenderStatus.NotRendered;
            // Listeners are told before any component changes.
            RenderingStateChanged?.Invoke(state);

            foreach (var m in mesheRenderers)
                m.enabled = state;

            foreach (var c in canvasGroups) {
                // Groups destroyed since caching are skipped.
                if (NullChecks.IsNull(c))
                    continue;
                // Also turns off interaction and raycast blocking so hidden UI takes no input.
                c.alpha = state ? 1 : 0;
                c.interactable = state;
                c.blocksRaycasts = state;
            }

            foreach (var p in particleSystems) {
                // Stop without arguments ends emission but lets live particles finish.
                if (state == true)
                    p.Play();
                else
                    p.Stop();
            }

            foreach (var p in lines) {
                p.enabled = state;
            }

            foreach (var t in trailRenderers) {
                // Turning off emitting keeps the existing trail, which then fades on its own.
                t.emitting = state;
            }

            foreach (var s in skinnedMeshes) {
                // Meshes destroyed since caching are skipped.
                if (NullChecks.IsNull(s))
                    continue;
                s.enabled = state;
            }

            foreach (var c in canvases) {
                c.enabled = state;
            }
            return;
        }
    }
}
