/*
 * Spawns each BoidVisualRig's show template into a grid, scales it, optionally attaches a copy of
 * weaponObject at its ModelPart.prop_r point and starts every animator on animName. A persistent
 * timer requested after the first Reload fires every replayTime seconds. Its handler always
 * restarts the timer and, when autoReplay is on, replays animName on all collected animators. The
 * animators list is filled during spawning and is what ReplayAnim and AnimChangeHandler iterate.
 * OnDisable detaches the handler and hands the timer back to the TimerManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments
{
    using Dismounts;
    using Dismounts.Rigging;
    using InstancedDrawers;
    using Units.Rigging;

    [RequireComponent(typeof(IndependentDrawPermissionsController))]
    public class BoidShowroom : ShowroomBase
    {
        public List<BoidVisualRig> rigs;
        public float scale = 3;
        public string animName = "stand_idle_rifle";

        public GameObject weaponObject;

        [Range(1, 10)]
        public float replayTime = 3;
        public bool autoReplay;

        protected List<BoidAnimator> animators;
        protected MBTimer replayTimer;

        protected List<string> AnimList = new List<string>()
        {
            "stand_idle_rifle"
            ,"stand_idle_rifle_aim"
            ,"stand_run_rifle_F"
            ,"stand_idle_rpg7_aim"
            ,"stand_run_rpg7_aim_F"
            ,"stand_idle_m72_aim"
            ,"stand_run_m72_aim_F"
            ,"crouch_idle_ags17"
            ,"crouch_idle_spg9_A"
            ,"stand_atease_rifle"
            ,"lowcrouch_engineering"
            ,"lowcrouch_rifle_aim"
            ,"transition_stand2crouch"
            ,"transition_crouch2stand"
        };



        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            Reload();

            // replayTime is passed by value here, so later inspector changes to it do not change
            // the timer's interval.
            replayTimer = TimerManager.active.GetPersistentTimer(replayTime, "boidshow");
            replayTimer.TimerElapsed += ReplayTimerElapsedHandler;
        }

        void OnDisable()
        {
            if (replayTimer != null)
            {
                replayTimer.TimerElapsed -= ReplayTimerElapsedHandler;
                TimerManager.active.RemovePersistentTimer(replayTimer);
            }
        }

        protected override void Reload()
        {
            Clear();

            spawnedRigs = new List<GameObject>();
            animators = new List<BoidAnimator>();

            int rows = Mathf.CeilToInt((float)rigs.Count / objsPerRow);
            int prefabInd = 0;
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < objsPerRow; c++)
                {
                    if (prefabInd >= rigs.Count)
                        break;
                    SpawnRig(rigs[prefabInd], r, c);

                    prefabInd++;
                }
            }
        }

        void ReplayAnim()
        {
            if (animators.IsNullOrEmpty())
                return;

            for (int i = 0; i < animators.Count; i++)
                animators[i].Play(animName);
        }

        private void ReplayTimerElapsedHandler()
        {
            // Restarting before the autoReplay check keeps the timer cycling while replay is off,
            // so turning autoReplay on takes effect at the next tick.
            replayTimer.Start();

            if (!autoReplay)
                return;

            ReplayAnim();
        }

        protected override void Clear()
        {
            base.Clear();

            // The null guard matters because Reload calls Clear before it first creates the
            // animators list.
            if (animators.IsNotNull())
                animators.Clear();
        }

        void SpawnRig(BoidVisualRig rig, int row, int col)
        {
            // Called before showTemplate is read, so the template used is the one present after
            // this call.
            rig.UpgradeReadiness(true);
            GameObject go = SpawnTemplate(rig.showTemplate, row, col);

            go.transform.localScale = Vector3.one * scale;

            var animator = go.GetComponentInChildren<BoidAnimator>();
            var mpiUpdater = go.GetComponentInChildren<BoidMPIUpdater>();
            animators.Add(animator);

            go.SetActive(true);

            if (weaponObject != null)
                AddWeapon(go);

            // Runs last, after activation and weapon attachment, starting the animator on the
            // hashed animName.
            UpdateAnimator(animator);
        }

        private void AnimChangeHandler()
        {
            if (animators.IsNull())
                return;

            for (int i = 0; i < animators.Count; i++)
                UpdateAnimator(animators[i]);
        }

        void UpdateAnimator(BoidAnimator animator)
        {
            try
            {
                // This path hashes the name through BoidAnimSet and plays by hash, while
                // ReplayAnim passes the string directly.
                int hash = BoidAnimSet.StringToHash(animName);
                animator.Play(hash);
            }
            catch (Exception e)
            {
                // Any failure, such as an unknown animName, is logged with the name and rethrown,
                // which stops Reload with the earlier rigs already spawned.
                Debug.LogError("BoidShowRoom Animation Exception: " + animName);
                throw e;
            }
        }

        void AddWeapon(GameObject boid)
        {
            GameObject bakPoint = ModelPart.FindGO(ModelPart.prop_r, boid);
            // A rig without a prop_r point aborts its own spawn with an exception.
            if (bakPoint == null)
                throw new UnityException("Can't find boid weapon attachement point");

            WPUtils.Instantiate(weaponObject, bakPoint, false);
        }

        protected void OnDrawGizmos()
        {
            GizmoText.DrawText("BoidShowroom", transform.position, Color.white);

            DrawGizmos(rigs.Count);
        }
    }
}
