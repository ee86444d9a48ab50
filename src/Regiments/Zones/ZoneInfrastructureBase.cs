/*
 * Base for the controllers that together make up one zone on a single GameObject. Each link
 * property hands its backing field by reference, together with the GameObject, to
 * LazyInit.GetControllerLink, so siblings should be reached through these properties rather than
 * through the fields.
 */
using UnityEngine;

namespace meldefen.Regiments.Zones
{
    public abstract class ZoneInfrastructureBase : MonoBehaviour
    {
        // fast controllers links
        protected ZoneCore _core;
        protected ZonePlatoonLister _pltLister;
        protected ZoneAllegiance _allegiance;
        protected ZoneQueries _queries;
        protected ZoneVisuals _visuals;
        protected ZonePresentation _presentation;
        protected ZoneMinimapVisuals _mmVisuals;

        /// <summary>
        /// This reads the centre cached by ZoneQueries, so it is meaningful only after the paths
        /// have been cached.
        /// </summary>
        public Vector3 position => queries.centerWorld;

        public virtual ZoneCore core => LazyInit.GetControllerLink(ref _core, gameObject);

        public virtual ZonePlatoonLister pltLister => LazyInit.GetControllerLink(ref _pltLister, gameObject);

        public virtual ZoneAllegiance allegiance => LazyInit.GetControllerLink(ref _allegiance, gameObject);

        public virtual ZoneQueries queries => LazyInit.GetControllerLink(ref _queries, gameObject);

        public virtual ZoneVisuals visuals => LazyInit.GetControllerLink(ref _visuals, gameObject);

        public virtual ZonePresentation presentation => LazyInit.GetControllerLink(ref _presentation, gameObject);

        public virtual ZoneMinimapVisuals mmVisuals => LazyInit.GetControllerLink(ref _mmVisuals, gameObject);
    }
}
