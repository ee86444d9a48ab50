/*
 * Base class for a trench visual that is placed on the ground and faded in and out. Awake caches
 * the fade updater and renderers. Show snaps the object to map height and the ground normal,
 * activates it and targets full fade. Hide targets zero fade. Update steps fadeVal toward the
 * target and pushes it to FadeMPIUpdater.value; derived classes decide what happens once a fade
 * completes.
 */
using UnityEngine;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units.Rigging;
using meldefen.Regiments.InstancedDrawers;

namespace meldefen.Regiments.Units
{
    public abstract class TrenchControllerBase : MonoBehaviour
    {
        protected const float fadeOutTime = 1f;
        public bool isBeingShown { get; protected set; }

        protected FadeMPIUpdater mpi;
        protected float fadeVal, fadeTarget;

        protected UnitPartRenderer[] uprs;
        protected InstancedDecalRenderer[] idrs;
        void Awake()
        {
            mpi = GetComponent<FadeMPIUpdater>();
            uprs = GetComponentsInChildren<UnitPartRenderer>();
            idrs = GetComponentsInChildren<InstancedDecalRenderer>();
        }

        protected virtual void Update()
        {
            // The step is in unscaled time, at one unit per real second, so a full 0-to-1 fade
            // lasts one second even when time scale is zero.
            fadeVal = Mathf.MoveTowards(fadeVal, fadeTarget, Time.unscaledDeltaTime);
            mpi.value = fadeVal;
        }

        public virtual void Show(Vector3 pos, Quaternion rot)
        {
            pos = MapHeightQueries.GetAlignedPosition(pos);
            RaycastHit hit;
            UnitRaycasts.GroundUnitCast(pos, out hit);
            // The tilt that maps world up onto the ground normal is applied on top of rot._Y().
            Quaternion lookRot = Quaternion.FromToRotation(Vector3.up, hit.normal);
            transform.SetPositionAndRotation(pos, lookRot * rot._Y());
            // The object is activated before the fade target is set, so Update runs and fades it
            // in from its current fadeVal.
            gameObject.SetActive(true);
            fadeTarget = 1f;
            isBeingShown = true;
        }

        public virtual void Hide()
        {
            fadeTarget = 0;
            isBeingShown = false;
        }

        /// <summary>
        /// This relies on the renderer arrays cached in Awake; renderers added as children later
        /// are not reached.
        /// </summary>
        public void SetPermController(IDrawPermissionsController permController)
        {
            for (int i = 0; i < uprs.Length; i++)
            {
                uprs[i].SetPermController(permController);
            }
            for (int i = 0; i < idrs.Length; i++)
            {
                idrs[i].SetPermController(permController);
            }
        }
    }
}
