/*
 * Tracks one attack request through its states. Init leaves it Initializing when no ProjectileLink
 * is given, or Pending when one is. SetPLink moves it to Pending and Activate moves it to Active.
 * Abort clears every reference and leaves it Aborted. Aborted and NotInit requests count as
 * available, so the object can be reused by calling Init again.
 */
using UnityEngine;

namespace meldefen.Regiments
{
    public class AttackRequest
    {
        public enum eState
        {
            NotInit,        //No data or reference
            Initializing,
            Pending,
            Active,         //Has been activated
            Aborted,        //Request will not be reattempted
        }

        public eState state { get; protected set; }
        public bool isDone { get { return state == eState.Aborted; } }
        public bool isAvailable { get { return isDone || state == eState.NotInit; } }

        public ITargetable target;
        public IIndividualTarget indivTarget;
        public ProjectileLink pLink;
        /// <summary>
        /// Caches the null test on pLink, kept in step by Init, SetPLink and Abort.
        /// </summary>
        public bool pLinkIsNull;

        public AttackRequest()
        {
            pLinkIsNull = true;
            state = eState.NotInit;
        }

        public void Init(ITargetable target, ProjectileLink pLink = null)
        {
            this.pLink = pLink;
            this.target = target;
            pLinkIsNull = pLink == null;
            // Without a link, the individual target is claimed with null instead of the
            // projectile's values.
            indivTarget = pLinkIsNull ? target.ClaimIndividualTarget(null) : target.ClaimIndividualTarget(pLink.projectile.values);

            state = pLinkIsNull ? eState.Initializing : eState.Pending;
        }
        public void SetPLink(ProjectileLink pLink)
        {
            this.pLink = pLink;
            pLinkIsNull = false;
            state = eState.Pending;
        }
        public void Activate()
        {
            state = eState.Active;
        }
        public void Abort()
        {
            target = null;
            indivTarget = null;
            pLink = null;
            pLinkIsNull = true;
            state = eState.Aborted;
        }

        public bool ShouldAbort()
        {
            // Aborted or uninitialized requests never report abort. An Initializing request aborts
            // only when its target is gone; a linked request also aborts when its link is not
            // usable against the target.
            if (isDone || state == eState.NotInit) return false;
            if (NullChecks.IsNull(target)) return true;
            if (state == eState.Initializing)   //No other checks until linked to a plink
                return false;
            if (!pLinkIsNull && !pLink.IsUsableVsTarget(target, false)) return true;

            return false;
        }
    }
}
