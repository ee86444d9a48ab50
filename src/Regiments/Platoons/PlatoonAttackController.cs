/*
 * Chooses what a platoon's weapons fire at, using a fixed pool of AttackRequest objects. A
 * coroutine rescans the platoon's sensors on a staggered schedule, filling reusable target records
 * and sorting them. Every frame, Update aborts requests that report they should stop. It then
 * gives each ready projectile link a target from the latest scan, unless specific requests are
 * outstanding, and offers ready links to requests that are still initialising. AddSpecificRequests
 * lets another caller claim requests for one target, which holds back automatic targeting until
 * those requests are done. Whenever the platoon cannot attack, the scan aborts all requests and
 * weapon attacks instead.
 */
namespace meldefen.Regiments.Platoons
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using UnityEngine;
    using Vision;

    public class PlatoonAttackController : PlatoonBaseClass
    {
        /// <summary>
        /// One scanned target with the rating the sorter gave it; the instances are reused across
        /// scans.
        /// </summary>
        public class TargetableRecord
        {
            public ITargetable target;
            public float targetRating;
        }

        public class PLinkRecord
        {
            public ProjectileLink pLink;
        }

        /// <summary>
        /// Number of valid entries at the start of targetRecords from the latest scan; entries
        /// beyond it hold data from earlier scans.
        /// </summary>
        public int targetRecordsCount = 0;
        public List<AttackRequest> requests { get; protected set; }
        public List<PLinkRecord> pLinkRecs { get; protected set; }
        public BasicTargetSorter targetSorter { get; protected set; }
        public TargetableRecord[] targetRecords { get; protected set; }
        /// <summary>
        /// Shared by every instance, so each new controller takes the next of the six scan slots.
        /// </summary>
        private static int scheduleCount = 0;
        private const float scheduleWait = 0.1f;
        private const int schedulePositions = 6;

        //Some other caller (e.g. player inputs) deal command
        //While AI may determine own actions

        private List<AttackRequest> specificRequests;
        /// <summary>
        /// Kept between calls, so the search for a free request resumes after the last one handed
        /// out.
        /// </summary>
        private int searchID = 0;

        public bool forceDisableAttacks = false;

        protected override void Awake()
        {
            base.Awake();
            // Fixed 300 records reused every scan; ParseSensorTargets stops at the bound, so
            // visible reports beyond that are not recorded for the scan.
            targetRecords = new TargetableRecord[300];
            for (int i = 0; i < 300; i++)
            {
                targetRecords[i] = new TargetableRecord();
            }
            requests = new List<AttackRequest>();
            pLinkRecs = new List<PLinkRecord>();
            specificRequests = new List<AttackRequest>();
        }

        private void Start()
        {
            targetSorter = new BasicTargetSorter(platoon);

            // One request per projectile link per unit at full strength; 3 links and 4 units give
            // 12. The pool is never grown afterwards.
            int requestCount = weapons.projectileLinks.Count * platoon.maxUnitCount;
            requests.Capacity = requestCount;
            for (int i = 0; i < requestCount; i++)
            {
                requests.Add(new AttackRequest());
            }
            for (int i = 0; i < weapons.projectileLinks.Count; i++)
            {
                pLinkRecs.Add(new PLinkRecord { pLink = weapons.projectileLinks[i] });
            }

            StartCoroutine(TargetingUpdate());
        }

        private void Update()
        {
            ConsiderAbortingRequests();
            // Automatic targeting waits while any specific request is still running.
            if (specificRequests.Count == 0)
                InitDirectRequests(targetRecords, targetRecordsCount);
            InitArtyRequests();
        }

        /// <summary>
        /// Aborts all current requests first, then claims up to count free requests for the target.
        /// If the pool runs out, fewer are added. Claimed requests are appended to ourRequests
        /// without clearing it.
        /// </summary>
        public void AddSpecificRequests(ITargetable target, int count, ref List<AttackRequest> ourRequests)
        {
            AbortRequests();
            specificRequests.Clear();
            for (int i = 0; i < count; i++)
            {
                AttackRequest request = GetAndInitRequest(target);
                if (request == null)
                    continue;
                specificRequests.Add(request);
                ourRequests.Add(request);
            }
        }

        public void AbortRequests()
        {
            for (int i = 0; i < requests.Count; i++)
            {
                requests[i].Abort();
            }
            specificRequests.Clear();
            // Also stops attacks inside the weapon controller, not only the pooled requests.
            weapons.AbortAttacks();
        }

        private IEnumerator TargetingUpdate()
        {
            // Starts one frame plus half a second after Start, then ticks every 0.1 seconds.
            yield return null;
            yield return new WaitForSeconds(0.5f);

            //Init
            WaitForSeconds wfs = new WaitForSeconds(scheduleWait);
            // With six slots, each platoon scans on every sixth tick, about 0.6 seconds apart. A
            // controller started third gets slot 2 and scans on ticks 2, 8, 14 and so on, which
            // spreads the scans of many platoons across ticks.
            int scheduleID = (scheduleCount++) % schedulePositions;
            int curSchedule = 0;
            // Sensor availability is read once here, so sensors gained or lost later are not
            // picked up by this loop.
            bool hasSensor = platoon.vision.hasBasicSensor;
            bool hasIndirectSensor = platoon.vision.hasIndirectSensor;
            PlatoonSensor sensor = platoon.vision.platoonSensor;
            IndirectSensor indirSensor = platoon.vision.indirectSensor;

            //Loop
            while (true)
            {
                if (scheduleID == curSchedule)
                {
                    if (IsValidState())
                    {
                        // Records are refilled from index 0 on each scan: basic sensor targets
                        // come first, then indirect ones.
                        targetRecordsCount = 0;
                        if (hasSensor)
                            ParseSensorTargets(sensor, ref targetRecordsCount);
                        if (hasIndirectSensor)
                            ParseSensorTargets(indirSensor, ref targetRecordsCount);
                        targetSorter.Sort(targetRecords, targetRecordsCount);
                    }
                    else
                    {
                        AbortRequests();
                    }
                }
                curSchedule = (curSchedule + 1) % schedulePositions;
                yield return wfs;
            }

        }

        private void ParseSensorTargets(BaseSensor sensor, ref int tgtCount)
        {
            for (int i = 0; i < sensor.reportList.Count; i++)
            {
                if (tgtCount >= targetRecords.Length)
                    return;
                VisibilityReport vR = sensor.reportList[i];
                // Reports with no line of sight are skipped, and so are spottables that are not
                // ITargetable.
                if (vR.visibility == eVisibility.NoLOS)
                    continue;
                var targetable = vR.visEnt.spottable as ITargetable;
                if (targetable == null)
                    continue;
                targetRecords[tgtCount].target = targetable;
                targetRecords[tgtCount].targetRating = targetSorter.GetThreatRating(targetable);
                ++tgtCount;
            }
        }

        private bool IsValidState()
        {
            if (weapons.weaponSystems.Count == 0)
                return false;
            if (weapons.projectileLinks.Count == 0)
                return false;
            if (platoon.isRetreating)
                return false;
            // Only the FireAtWill mode allows automatic targeting.
            if (fireMode.currentMode != eFireMode.FireAtWill)
                return false;
            if (GLOBALOVERRIDES.DISABLE_ATTACKS || forceDisableAttacks)
                return false;
            return true;
        }

        private void InitDirectRequests(TargetableRecord[] tRecords, int tgtCount)
        {
            if (!IsValidState())
                return;
            for (int i = 0; i < pLinkRecs.Count; i++)
            {
                var pLinkRec = pLinkRecs[i];
                // A link gets nothing this frame if it is not ready or already has one request per
                // surviving unit.
                if (pLinkRec.pLink.isReady == false)
                    continue;
                if (IsPLinkQueued(pLinkRec))
                    continue;
                TargetableRecord tgtRec;
                if (!TryGetViableTR(tRecords, pLinkRec.pLink, tgtCount, out tgtRec))
                    continue;

                //Avoid unnecesarry LAT firing
                if (tgtRec.targetRating < 1000 && !status.IsInCombat && !platoon.IsSpotted() && !(pLinkRec.pLink.isKeyWeapon || pLinkRec.pLink.isLongRange))
                {
                    continue;
                }

                // The returned request is not kept here, and a null result when the pool is full
                // is ignored.
                GetAndInitRequest(tgtRec.target, pLinkRec.pLink);
            }
        }

        private void InitArtyRequests()
        {
            if (!IsValidState())
                return;
            for (int i = 0; i < requests.Count; i++)
            {
                var request = requests[i];
                // Only requests still in the Initializing state are offered a link.
                if (request.state != AttackRequest.eState.Initializing)
                    continue;
                for (int p = 0; p < pLinkRecs.Count; p++)
                {
                    var pLinkRec = pLinkRecs[p];
                    if (!pLinkRec.pLink.isReady)
                        continue;
                    // There is no break, so every ready link usable against the target is passed
                    // to SetPLink in turn, and the last one in pLinkRecs order is set last.
                    if (!pLinkRec.pLink.IsUsableVsTarget(request.target, false))
                        continue;
                    request.SetPLink(pLinkRec.pLink);
                }
            }
        }

        private bool IsPLinkQueued(PLinkRecord pLinkRec)
        {
            // A link counts as queued once as many requests use it as the platoon has units. With
            // 4 units, 4 requests on one link block a fifth.
            return requests.Count(r => !r.pLinkIsNull && r.pLink == pLinkRec.pLink) >= platoon.unitCount;
        }

        private void ConsiderAbortingRequests()
        {
            for (int i = 0; i < requests.Count; i++)
            {
                var request = requests[i];
                if (request.ShouldAbort())
                    request.Abort();
                // Removing finished requests from specificRequests is what lets Update resume
                // automatic targeting once the list is empty.
                if (request.isDone && specificRequests.Contains(request))
                    specificRequests.Remove(request);
            }
        }


        private bool TryGetViableTR(TargetableRecord[] tRecords, ProjectileLink pLink, int tgtCount, out TargetableRecord tr)
        {
            // Walks from the end of the sorted records, so the highest-index record that passes
            // both checks is chosen.
            for (int i = tgtCount - 1; i >= 0; i--)
            {
                var tgtRec = tRecords[i];
                // Projectiles flagged avoidNegativeTRTargets skip targets rated below zero.
                if (pLink.projectile.values.avoidNegativeTRTargets && tgtRec.targetRating < 0f)
                    continue;
                if (!pLink.IsUsableVsTarget(tgtRec.target, false))
                    continue;
                tr = tgtRec;
                return true;
            }
            tr = null;
            return false;
        }

        private AttackRequest GetAndInitRequest(ITargetable target, ProjectileLink pLink = null)
        {
            
            // Visits each pooled request at most once, starting where the previous search ended,
            // and returns null if none is available.
            for (int i = 0; i < requests.Count; i++)
            {
                //Search for available request
                int index = (searchID++) % requests.Count;
                AttackRequest request = requests[index];
                if (!request.isAvailable)
                    continue;
                //Found it. Init it, return it
                request.Init(target, pLink);
                return request;
            }
            //We can't fit any more requests
            return null;
        }

        private void OnDrawGizmos()
        {
            if (!this.platoon.isSelected)
                return;

            Color cola = new Color(0.4f, 0.7f, 1f);
            float fontHeight = 32;
            int fontSize = 10;

            for (int i = 0; i < requests.Count; i++)
            {
                var request = requests[i];
                if (request.isAvailable == true)
                    continue;
                // Removes every parenthesised part of the target's string, so "Tank (Platoon)"
                // becomes "Tank ".
                string tgtSName = Regex.Replace(request.target.ToString(), "\\([^)]*\\)", "");
                string logStr = string.Format("AR_{0}: {1}   Target: {2}",
                    i,
                    request.state,
                    tgtSName);
                if (!request.pLinkIsNull)
                    logStr += "   PL: " + request.pLink.projectile.name;
                GizmoText.DrawText(logStr, position, cola, fontSize, fontHeight += 14);
            }
        }
    }
}
