/*
 * Provides the infantry and mechanized squad types. Each builds per-boid formation offsets once,
 * activates boids at the unit position plus their offset, and keeps aliveBoidCount in step with
 * the boid-added and boid-died platoon events. The infantry squad always dismounts its boids. The
 * mechanized squad follows the platoon mode. It subscribes to mode changes in its constructor and
 * unsubscribes in OnDestroy. On each change it runs one coroutine on the shared coroutine manager
 * that mounts or dismounts living boids one at a time.
 */
using meldefen.Formations;
using System.Collections;
using UnityEngine;
using meldefen.Regiments.Units.WeaponSystems;
using meldefen.Regiments.Units;

namespace meldefen.Regiments.Dismounts
{
    public class BoidSquadInf : BoidSquad
    {
        public BoidSquadInf(UnitCore unit, BoidWeaponSystem bws)
        {
            this.unit = unit;
            this.weaponSys = bws;
        }

        protected override void MakeFormation()
        {
            formPositions = new Vector3[boidCount];
            IFormationShape form = new InfSquadFormation(boidCount);

            // The origin is at zero with identity rotation, so GetPoint returns offsets relative
            // to the unit that ActivateBoid later adds to unit.position.
            form.SetFormationOrigin(Vector3.zero, Quaternion.identity, Vector3.one * 16f);

            for (int ii = 0; ii < boidCount; ii++)
            {
                // Noise from Randomize(2f, 2f) is added once here, so each boid keeps the same
                // jittered slot for the squad's life.
                Vector3 noise = Vector3.zero.Randomize(2f, 2f);
                formPositions[ii] = form.GetPoint(ii).position + noise;
            }
        }

        protected override void ActivateBoid(BoidCore boid, bool spawnInFormation)
        {
            // Infantry boids always start dismounted, whatever the platoon mode.
            boid.Dismount();

            aliveBoidCount++;

            Vector3 initPos = spawnInFormation ? unit.position + formPositions[boid.index] : unit.position;
            initPos = initPos.GetCoarseAlignedPosition();
            boid.SetPosRot(initPos, unit.rotation);

            // The platoon is notified only after the boid's position is set, so listeners see its
            // spawn location.
            unit.platoon.events.OnBoidAdded(boid);
            boid.trench.OnActivate();
        }

        protected override void DeactivateBoid(BoidCore boid, bool isSilent)
        {
            boid.OnDeath(isSilent);

            aliveBoidCount--;
            unit.platoon.events.OnBoidDied(boid, isSilent);
        }
    }

    public class BoidSquadMech : BoidSquad
    {
        /// <summary>
        /// At most one mount or dismount sequence runs; the handler stops the previous one before
        /// starting another.
        /// </summary>
        private Coroutine activeCoroutine = null;

        public BoidSquadMech(UnitCore unit, BoidWeaponSystem bws)
        {
            this.unit = unit;
            this.weaponSys = bws;

            unit.platoon.events.ModeChangeStarted += ModeChangeStartedHandler;
        }

        protected override void MakeFormation()
        {
            formPositions = new Vector3[boidCount];
            IFormationShape form = new MechSquadFormation(boidCount);

            form.SetFormationOrigin(Vector3.zero, Quaternion.identity, Vector3.one * 16f);

            for (int ii = 0; ii < boidCount; ii++)
            {
                Vector3 noise = Vector3.zero.Randomize(2f, 2f);
                formPositions[ii] = form.GetPoint(ii).position + noise;
            }
        }

        public override void OnDestroy(bool isSilent)
        {
            if (activeCoroutine != null)
            {
                // The coroutine manager may already be destroyed during teardown, so stopping is
                // skipped when it is null.
                if (NullChecks.isNotNull(MBCoroutineManager.active))
                {
                    MBCoroutineManager.active.StopCoroutine(activeCoroutine);
                }
            }

            base.OnDestroy(isSilent);

            unit.platoon.events.ModeChangeStarted -= ModeChangeStartedHandler;
        }

        void ModeChangeStartedHandler(ePltMode newMode)
        {
            // Only Special mode dismounts; every other mode, Retreat included, starts the mounting
            // sequence.
            if (newMode == ePltMode.Special)
            {
                if (activeCoroutine != null)
                {
                    MBCoroutineManager.active.StopCoroutine(activeCoroutine);
                }
                activeCoroutine = MBCoroutineManager.active.StartCoroutine(DismountBoids());
            }
            else
            {
                if (activeCoroutine != null)
                {
                    MBCoroutineManager.active.StopCoroutine(activeCoroutine);
                }
                activeCoroutine = MBCoroutineManager.active.StartCoroutine(MountBoids());
            }
        }

        protected override void ActivateBoid(BoidCore boid, bool spawnInFormation)
        {
            // The boid's initial state matches the current platoon mode: Special gives Active and
            // dismounted, any other mode gives Mounted.
            if (unit.platoon.mode.currentMode == ePltMode.Special)
            {
                boid.state = BoidCore.eBoidState.Active;
                boid.Dismount();
            }
            else
            {
                boid.state = BoidCore.eBoidState.Mounted;
                boid.Mount();
            }

            // As in the infantry squad, the formation offset is added to unit.position.
            Vector3 initPos = spawnInFormation ? unit.position + formPositions[boid.index] : unit.position;
            initPos = initPos.GetCoarseAlignedPosition();
            aliveBoidCount++;
            boid.SetPosRot(initPos, unit.rotation);

            unit.platoon.events.OnBoidAdded(boid);
            boid.trench.OnActivate();
        }

        protected override void DeactivateBoid(BoidCore boid, bool isSilent)
        {
            boid.OnDeath(isSilent);

            aliveBoidCount--;
            unit.platoon.events.OnBoidDied(boid, isSilent);
        }

        IEnumerator MountBoids()
        {
            // Retreat mounts quickly at 0.05 s per boid; otherwise the whole squad takes about 1.8
            // s, for example 6 boids wait 3 / 6 * 0.6 = 0.3 s each.
            WaitForSeconds wfs = new WaitForSeconds(unit.platoon.mode.currentMode == ePltMode.Retreat ? 0.05f : 3f / boids.Length * 0.6f);

            for (int ii = 0; ii < boids.Length; ii++)
            {
                var boid = boids[ii];
                // Dead boids are skipped without a wait, so only living boids add delay.
                if (boid.state != BoidCore.eBoidState.Dead)
                {
                    boid.Mount(false);
                    yield return wfs;
                }
            }
        }

        IEnumerator DismountBoids()
        {
            yield return new WaitForSeconds(1f); //wait a bit before dismount after switching to special mode

            // Spreads the dismount over about 2 seconds, for example 4 boids wait 0.5 s each.
            WaitForSeconds wfs = new WaitForSeconds(2f / boids.Length);

            for (int ii = 0; ii < boids.Length; ii++)
            {
                var boid = boids[ii];
                if (boid.state != BoidCore.eBoidState.Dead)
                {
                    boid.Dismount(false);
                    yield return wfs;
                }
            }
        }
    }
}
