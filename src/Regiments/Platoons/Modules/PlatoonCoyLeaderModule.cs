/*
 * Leads a company of slave platoons. It keeps a two-line formation anchored at an offset from the
 * leader, turned by the leader's last move rotation, and a rolling trail of past leader positions
 * that slaves can follow in column. Slaves join through AddSlave and leave through RemoveSlave, or
 * automatically when PlatoonRemoved fires for them. Each frame, the leader's CoySpeedMod is set to
 * the lowest lag modifier among the slaves, so the company waits for stragglers unless the leader
 * is retreating. Init must run first: it creates the lists and the formation, and starts the
 * coroutine that fills the trail and sets isReady.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using meldefen.Math3d;
using meldefen.Formations;
using meldefen.Regiments.Navigation;


namespace meldefen.Regiments.Platoons.Modules
{
    public class PlatoonCoyLeaderModule : PlatoonBaseClass
    {
        public TwoLineFormation formationShape { get; protected set; }
        public float formationWidth { get; protected set; }
        [ShowInInspector] public Vector3 offset { get; protected set; }

        /// <summary>
        /// Holds 120 points. After the first fill, each step drops the front entry and appends the
        /// leader's current position at the end.
        /// </summary>
        public Vector3[] leaderPosMemory { get; protected set; }
        /// <summary>
        /// AddSlave and RemoveSlave change both lists together, and Update indexes slaves by the
        /// count of slavePlts, so both lists must keep the same length and order.
        /// </summary>
        public List<PlatoonCoySlaveModule> slaves;
        [ShowInInspector] public List<PlatoonCore> slavePlts;

        public bool isReady { get; protected set; }
        public bool isFastMoving
        {
            get
            {
                // True only while the last path was terrain-aware and the platoon is actively
                // moving.
                return path.lastPFMode == ePathfindingMode.TerrainAware && status.movementStatus.isActive;
            }
        }
        
        [ShowInInspector] public int coyBoidCount
        {
            get
            {
                // Counts the leader's own alive dismounts plus those of every slave.
                return dismounts.aliveBoidCount + slavePlts.Sum(s => s.dismounts.aliveBoidCount);
            }
        }

        /// <summary>
        /// 120 samples at 0.5 seconds each cover the last 60 seconds of leader positions.
        /// </summary>
        const float posMemoryInterval = 0.5f;
        const int posMemoryCount = 120;

        public void Init(Vector3 pos, Quaternion rot, int capacity, float width, Vector3 offset)
        {
            this.formationWidth = width;

            formationShape = new TwoLineFormation(capacity);
            this.offset = offset;

            slavePlts = new List<PlatoonCore>();
            slaves = new List<PlatoonCoySlaveModule>();

            // The formation origin is the platoon position plus the rotated offset, and the
            // formation is scaled uniformly by the width.
            formationShape.SetFormationOrigin(pos + rot * this.offset, rot, Vector3.one * formationWidth);

            // Unsubscribed in OnDisable.
            PlatoonEvents.PlatoonRemoved += PlatoonRemovedHandler;

            StartCoroutine(LeaderPosCapture());
        }


        void OnDisable()
        {
            PlatoonEvents.PlatoonRemoved -= PlatoonRemovedHandler;
        }


        public void AddSlave(PlatoonCore platoon)
        {
            slavePlts.ExclAdd(platoon);
            slaves.ExclAdd(platoon.GetComponent<PlatoonCoySlaveModule>());
            formationShape.AddPlatoon(platoon);
        }


        public void RemoveSlave(PlatoonCore platoon)
        {
            slavePlts.Remove(platoon);
            slaves.Remove(platoon.GetComponent<PlatoonCoySlaveModule>());
            formationShape.RemovePlatoon(platoon);
        }


        void Update()
        {
            var rot = platoon.movement.lastMoveRot;
            // Uses the last move rotation rather than the current facing, so the formation keeps
            // its heading while the leader turns in place.
            formationShape.SetFormationOrigin(platoon.position + (rot * offset), rot, Vector3.one * formationWidth);

            // Starting at 1 and taking the minimum means an empty company, or a retreating leader,
            // leaves speed unchanged. Slaves at 0.8 and 0.4 give 0.4.
            float modsum = 1f;

            if (!platoon.isRetreating)
            {
                for (int i = 0; i < slavePlts.Count; i++)
                    modsum = Mathf.Min(modsum, slaves[i].GetLagSpeedMod());
            }

            movement.CoySpeedMod.value = modsum;
        }


        void PlatoonRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            if (slavePlts.Contains(plt))
                RemoveSlave(plt);
        }


        public Vector3 GetFormPos(PlatoonCore slavePlt)
        {
            var pos = formationShape.GetPoint(slavePlt).position;
            // Fast terrain-aware movement snaps points with Land queries; otherwise open
            // ground is preferred.
            return GetPositionInFormation(pos, isFastMoving ? eNavQueryType.Land : eNavQueryType.PreferOpen);
        }


        public Vector3 GetFormPos(PlatoonCore slavePlt, Matrix4x4 customTRS)
        {
            // Same as the overload above, but the point is placed through the caller's transform
            // matrix instead of the formation's own origin.
            var pos = formationShape.GetPoint(slavePlt, customTRS).position;
            return GetPositionInFormation(pos, isFastMoving ? eNavQueryType.Land : eNavQueryType.PreferOpen);
        }


        public Vector3 GetFollowPos(PlatoonCore slavePlt)
        {
            // The slot index sets the trail distance: slot 0 trails 40 units and slot 1 trails 80.
            // IndexOf returns -1 for a platoon not in the list, which gives a distance of 0.
            int id = slavePlts.IndexOf(slavePlt);

            // Temporary solution.
            float offsetDist = 40f * (id + 1);
            // leaderPosMemory is null until the capture coroutine has passed its first frame.
            // Slaves therefore wait for isReady before calling this.
            return PathUtils.GetPointAlongPath_Invert(leaderPosMemory, offsetDist);
        }

        public Vector3 GetSpawnColumnPos(PlatoonCore slavePlt)
        {
            int id = slavePlts.IndexOf(slavePlt);

            // Temporary solution.
            float offsetDist = 40f * (id + 1);
            return GetColumnOffsetPos(offsetDist);
        }


        Vector3 GetColumnOffsetPos(float offset)
        {
            // The point lies offset units straight behind the leader along its Y rotation.
            return GetPositionInFormation(position - (rotationY * Vector3.forward * offset), eNavQueryType.PreferOpen);
        }


        Vector3 GetPositionInFormation(Vector3 formationPos, eNavQueryType queryType)
        {
            // Searches within the formation width, then within five times that width. For example,
            // a width of 20 retries at 100. It throws if neither search finds a NavMesh point.
            if (!UNavMeshManager.active.TryGetPosition(formationPos, out var pos, formationWidth, queryType))
            {
                if (!UNavMeshManager.active.TryGetPosition(formationPos, out pos, formationWidth * 5, queryType))
                    throw new Exception("Failed to get NavMesh-aligned point");
            }
            return pos;
        }


        IEnumerator LeaderPosCapture()
        {
            // Wait to get value of offset.
            yield return null;

            // The first fill spreads points from the leader back to just under one formation width
            // behind it, so followers have a trail before the leader moves. With 120 samples,
            // sample 60 sits half a width back.
            leaderPosMemory = new Vector3[posMemoryCount];

            var leaderPosQueue = new Queue<Vector3>(posMemoryCount);
            for (int i = 0; i < posMemoryCount; i++)
            {
                float offset = Mathf.Lerp(0, formationWidth, i / (float)posMemoryCount);
                leaderPosQueue.Enqueue(GetColumnOffsetPos(offset));
            }
            // CopyTo writes the queue front-first into the array, so index 0 is the oldest entry.
            leaderPosQueue.CopyTo(leaderPosMemory, 0);
            isReady = true;

            // Wait for other platoons to get ready to properly spawn formation.
            yield return new WaitForSeconds(2f);

            WaitForSeconds wfs = new WaitForSeconds(posMemoryInterval);
            while (true)
            {
                yield return wfs;
                
                // Dequeue and enqueue in pairs keep the count at exactly posMemoryCount, so the
                // array is always fully overwritten.
                leaderPosQueue.Dequeue();
                leaderPosQueue.Enqueue(platoon.position);

                leaderPosQueue.CopyTo(leaderPosMemory, 0);
            }
        }


        void OnDrawGizmos()
        {
            var color = new Color(0.5f, 1f, 1f);

            Visualizer.basics(eVisType.Gizmo).Path(leaderPosMemory, color, false);
            Visualizer.basics(eVisType.Gizmo).Points(leaderPosMemory, color, 3f);
        }
    }
}
