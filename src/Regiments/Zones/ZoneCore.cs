/*
 * Central controller of a zone: it holds the localized name, per-side reach and active flag, and
 * raises the events that sibling controllers such as the platoon lister and shape queries
 * subscribe to. Moving, enabling, disabling and changes of owner all reach them through here.
 */
using meldefen.Localization;
using meldefen.Regiments.Navigation;
using UnityEngine;

namespace meldefen.Regiments.Zones
{
    /// <summary>
    /// Zones base controller.
    /// </summary>
    public class ZoneCore : ZoneInfrastructureBase
    {
        public string[] locIDs;

        public string displayName => LocalizationManager.GetString(locIDs);

        public eZoneReach enyReach;
        public eZoneReach allyReach;

        /// <summary>
        /// Blue reads allyReach; every other side reads enyReach.
        /// </summary>
        public eZoneReach GetReach(eSides side)
        {
            return side == eSides.Blue ? allyReach : enyReach;
        }

        public bool isActive { get; protected set; }

        #region Events

        public event System.Action ZoneMoved;
        public event System.Action ZoneEnabled;
        public event System.Action ZoneDisabled;
        public event System.Action<eSides> ZoneAllegianceChanged;

        private void Awake()
        {
            isActive = true;
        }

        public void SetActive(bool isActive)
        {
            // Repeated calls with the same value do nothing, so the enable and disable events fire
            // only on real changes. They fire before the GameObject itself is toggled.
            if (this.isActive == isActive) return;

            this.isActive = isActive;
            if (isActive) ZoneEnabled?.Invoke();
            else ZoneDisabled?.Invoke();

            gameObject.SetActive(isActive);
        }

        private void OnDestroy()
        {
            // Listeners get one last disable signal, so they can drop their state, before the
            // delegate lists are cleared.
            ZoneDisabled?.Invoke();

            ZoneMoved = null;
            ZoneEnabled = null;
            ZoneDisabled = null;
        }

        #endregion

        public void MoveTo(Vector3 position)
        {
            // The target is snapped to a land position on the nav mesh, searched within 600 units,
            // and the zone moves there.
            UNavMeshManager.active.TryGetPosition(position, out Vector3 autoPos, 600f, eNavQueryType.Land);

            transform.position = autoPos;

            ZoneMoved?.Invoke();
        }

        public void OnAllegianceChange(eSides side)
        {
            ZoneAllegianceChanged?.Invoke(side);
        }

        #region Gizmos

        private void OnDrawGizmos()
        {
            GizmoText.DrawText("Ally Reach: " + allyReach,
                position,
                Color.cyan,
                fontSize: 12,
                order: 170f);
            GizmoText.DrawText("Eny Reach: " + enyReach,
                position,
                Color.red,
                fontSize: 12,
                order: 140f);
        }

        #endregion
    }
}
