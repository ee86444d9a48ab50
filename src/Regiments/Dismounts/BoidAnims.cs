/*
 * Each rendered frame, this class picks the animation set for one soldier figure. The choice
 * depends on the weapon anim type, the platoon's trench, combat and obstacle state, and whether
 * the figure had a target in the last 4 s. It then picks a directional clip by comparing the
 * figure's facing and movement rotations. The animator is told to play only when the chosen hash
 * changes. The class also sets the heavy-weapon offset flags in core.data and the
 * disableTrenchOffset flag, which BoidCore.Update reads when it chooses the trench height offset.
 */
using meldefen.Regiments.Dismounts.Rigging;
using System;
using Unity.Mathematics;
using UnityEngine;
using static Unity.Mathematics.math;

namespace meldefen.Regiments.Dismounts
{
    public class BoidAnims : BoidBase
    {
        /// <summary>
        /// The selected set is compared against the AnimSets statics with ==. BoidAnimSet does not
        /// overload that operator, so the comparison is by reference, not by the Equals override.
        /// </summary>
        protected BoidAnimSet currentAnimSet;
        /// <summary>
        /// This starts at 0, so Play first runs as soon as a selected hash differs from 0.
        /// </summary>
        protected int currentAnimHash;

        //------------//
        float timeSinceHadTarget;
        /// <summary>
        /// The subtype is fixed once in Init and keeps the figure's posture variant stable for its
        /// whole life.
        /// </summary>
        protected eRifleAnimSubtype animSubtype;

        //------------//
        public bool disableTrenchOffset;

        //------------//
        readonly float3 fwd = new float3(0f, 0f, 1f);
        readonly float3 down = new float3(0f, -1f, 0f);

        public enum eRifleAnimSubtype
        {
            Stand,
            Crouch,
            LowCrouch
        }

        //-------------------------------------------- INIT
        public void Init(BoidVisualRig visualRig, GameObject model)
        {
            // The int overload of Random.Range excludes its maximum, so each of the three subtypes
            // is equally likely.
            animSubtype = (eRifleAnimSubtype)UnityEngine.Random.Range(0, Enum.GetValues(typeof(eRifleAnimSubtype)).Length);
        }

        public void OnDestroy()
        {

        }

        //------------------------------------------------- UPDATE
        public void Update()
        {
            // The timer grows every call, but it resets only on rendered frames that have a
            // target. A target held while the figure is off-screen therefore does not reset it.
            timeSinceHadTarget += Time.deltaTime;
            if (core.shouldRender)
            {
                if (NullChecks.isNotNull(core.target))
                {
                    timeSinceHadTarget = 0f;
                }
                currentAnimSet = SelectAnimSet();
                int newHash = SelectAnimHash(currentAnimSet);
                // Playing only on a change keeps the current clip from restarting every frame.
                if (newHash != currentAnimHash)
                {
                    currentAnimHash = newHash;
                    animator.Play(currentAnimHash, 0);
                }
                if (currentAnimSet == AnimSets.animSet_HWAGL)
                {
                    core.data.isAGLOffsetActive = true;
                    // Nothing in this class sets the flag back to false. After the figure has once
                    // used a heavy-weapon set, BoidCore keeps skipping the trench height offset.
                    disableTrenchOffset = true;
                }
                else if (currentAnimSet == AnimSets.animSet_HWATGM)
                {
                    core.data.isATGMOffsetActive = true;
                    disableTrenchOffset = true;
                }
                else
                {
                    core.data.isAGLOffsetActive = core.data.isATGMOffsetActive = false;
                }
            }
            // This is updated every frame, even when the figure is not rendered, and is tied only
            // to the Active state.
            animator.allowMatUpdates = core.state == BoidCore.eBoidState.Active;
        }

        //--------------------------------------------------- STATE MACHINE
        protected int SelectAnimHash(BoidAnimSet animSet)
        {
            // The method rotates the forward vector by the facing and movement rotations, then
            // projects the movement direction onto the facing forward axis and onto OrtoRight of
            // it. Example: moving straight against the facing gives forward -1 and side 0, which
            // selects back. A figure that is not moving gets both values zeroed, which selects
            // idle.
            Vector3 formFwdDir = ((Quaternion)core.data.faceRot) * Vector3.forward;
            Vector3 formDir = ((Quaternion)core.data.moveRot) * Vector3.forward;
            Vector3 formRight = formFwdDir.OrtoRight();

            float formFwdProj = Vector3.Dot(formFwdDir, formDir);
            float formRightProj = Vector3.Dot(formRight, formDir);
            if (!core.data.isMoving)
            {
                formFwdProj = formRightProj = 0;
            }
            return animSet.SelectAnim(formFwdProj, formRightProj);
        }

        protected BoidAnimSet SelectAnimSet()
        {
            // Any weapon anim type that is not listed throws below.
            switch (core.animType)
            {
                case eBoidWpnAnimType.Rifle: return SelectRifleAnimSubset();
                case eBoidWpnAnimType.LAW: return AnimSets.animSet_StandLAWAim;
                case eBoidWpnAnimType.MAW: return AnimSets.animSet_StandMAWAim;
                case eBoidWpnAnimType.HvyWpn_AGL:
                    // A stationary heavy-weapon figure uses the weapon's own set, and a moving one
                    // uses the plain crouch set. The same applies to the ATGM case.
                    if (!core.data.isMoving)
                    {
                        return AnimSets.animSet_HWAGL;
                    }
                    else
                    {
                        return AnimSets.animSet_Crouch;
                    }
                case eBoidWpnAnimType.HvyWpn_ATGM:
                    if (!core.data.isMoving)
                    {
                        return AnimSets.animSet_HWATGM;
                    }
                    else
                    {
                        return AnimSets.animSet_Crouch;
                    }
            }
            throw new UnityException("Unhandled weapon anim type");
        }

        protected BoidAnimSet SelectRifleAnimSubset()
        {
            // The branches are checked in priority order. A figure is alert if it had a target
            // within 4 s, its trench is prepared, or the platoon is in combat; alert figures get
            // aim sets. Otherwise a figure in an obstacle gets the engineer crouch, and a figure
            // out of combat gets an at-ease set.
            bool isPrepared = platoon.trench.state == eTrenchState.Prepared;
            if (timeSinceHadTarget < 4f || isPrepared || platoon.status.IsInCombat)
            {
                switch (animSubtype)
                {
                    case eRifleAnimSubtype.Stand:
                        // The Stand subtype aims standing only in a prepared trench and crouches
                        // otherwise. Both crouch subtypes aim low unless the trench is prepared.
                        return isPrepared ? AnimSets.animSet_StandAim : AnimSets.animSet_CrouchAim;
                    case eRifleAnimSubtype.Crouch:
                        return isPrepared ? AnimSets.animSet_CrouchAim : AnimSets.animSet_CrouchAim_Low;
                    case eRifleAnimSubtype.LowCrouch:
                        return isPrepared ? AnimSets.animSet_CrouchAim : AnimSets.animSet_CrouchAim_Low;
                }
            }
            if (platoon.mobility.isInActualObstacle)
            {
                switch (animSubtype)
                {
                    case eRifleAnimSubtype.Stand: return AnimSets.animSet_CrouchAim;
                    case eRifleAnimSubtype.Crouch: return AnimSets.animSet_Crouch_Engineer;
                    case eRifleAnimSubtype.LowCrouch: return AnimSets.animSet_Crouch_Engineer;
                }
            }
            if (!platoon.status.IsInCombat)
            {
                switch (animSubtype)
                {
                    case eRifleAnimSubtype.Stand: return AnimSets.animSet_Stand_AtEase;
                    case eRifleAnimSubtype.Crouch: return AnimSets.animSet_Crouch_AtEase;
                    case eRifleAnimSubtype.LowCrouch: return AnimSets.animSet_Crouch;
                }
            }
            switch (animSubtype)
            {
                case eRifleAnimSubtype.Stand: return AnimSets.animSet_Stand;
                case eRifleAnimSubtype.Crouch: return AnimSets.animSet_Crouch;
                case eRifleAnimSubtype.LowCrouch: return AnimSets.animSet_Crouch;
            }
            // This is reached only if animSubtype holds a value outside the enum.
            throw new UnityException("BoidAnimsException: Failed to resolve sub-anim type");
        }

    }
}
