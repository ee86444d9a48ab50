/*
 * Drives all registered boids each frame from one scene singleton. It first runs each boid's
 * managed Update, then copies each boid's data into a native array. It then schedules a Burst
 * movement job and a transform job that writes the model transforms. After both finish, it copies
 * the results back into the boids. The boids array, the transform array and the native data share
 * one dense order over indices 0 to boidCount - 1. Unregister keeps them dense by moving the last
 * entry into the freed slot. Storage is allocated once at 6000 entries and disposed on destroy.
 */
using UnityEngine;
using UnityEngine.Jobs;
using Unity.Jobs;
using Unity.Collections;
using Unity.Burst;
using Unity.Mathematics;
using Unity.Profiling;

namespace meldefen.Regiments.Dismounts
{
    public class BoidUpdateManager : MonoBehaviour
    {
        /// <summary>
        /// Slots at boidCount and above are null or stale; only the first boidCount are live.
        /// </summary>
        public BoidCore[] boids;

        private static SceneSingletonAccessor<BoidUpdateManager> ia = new SceneSingletonAccessor<BoidUpdateManager>(false);

        public static BoidUpdateManager active => ia.instance;

        /// <summary>
        /// Entry i is the model transform of boids[i] and pairs with boidDatas[i].
        /// </summary>
        public TransformAccessArray modelArray;
        public NativeArray<BoidUpdateData> boidDatas;

        /// <summary>
        /// These flags make OnDestroy dispose native memory only when it was allocated and only
        /// once; SwapBack also stops once it is freed.
        /// </summary>
        private bool isInit = false;
        private bool isDeallocated = false;
        private int boidCount = 0;

        private UpdateBoidJob dataJob;
        private UpdateModelTransformJob modelJob;

        private JobHandle defaultDependency;

        /// <summary>
        /// Shared capacity of the managed, transform and native stores.
        /// </summary>
        private const int maxCount = 6000;

        //Using Awake() instead of the singleton accessor's Init(), because I wanted to make the BoidUpdateMgr's init happen before any BoidPlatoonController's init runs
        private void Awake()
        {
            this.boidCount = 0;
            this.boids = new BoidCore[maxCount];
            modelArray = new TransformAccessArray(maxCount, -1);
            // Persistent allocation keeps the native array alive across frames until OnDestroy
            // disposes it.
            boidDatas = new NativeArray<BoidUpdateData>(maxCount, Allocator.Persistent, NativeArrayOptions.ClearMemory);

            isInit = true;
            defaultDependency = new JobHandle();
            // Both jobs are given the same native array, so the movement job's writes are what the
            // transform job reads.
            dataJob = new UpdateBoidJob(boidDatas);
            modelJob = new UpdateModelTransformJob(boidDatas);
        }

        private void OnDestroy()
        {
            if (!isInit || isDeallocated) return;

            modelArray.Dispose();
            boidDatas.Dispose();

            isDeallocated = true;
        }

        protected static readonly ProfilerMarker marker1 = new ProfilerMarker("BoidUpdateManager.BoidUpdate");
        protected static readonly ProfilerMarker marker2 = new ProfilerMarker("BoidUpdateManager.DataToNative");
        protected static readonly ProfilerMarker marker3 = new ProfilerMarker("BoidUpdateManager.DataToManaged");

        private void Update()
        {
            // Managed updates run before the copy so the jobs see this frame's changes.
            for (int ii = 0; ii < boidCount; ii++)
            {
                var boid = boids[ii];
                boid.Update();
            }

            for (int ii = 0; ii < boidCount; ++ii)
            {
                var boid = boids[ii];
                boidDatas[ii] = boid.data;
            }

            // Job structs are copied when scheduled, so per-frame values are set on the fields
            // beforehand.
            this.dataJob.deltaTime = Time.deltaTime;
            // Jobs cover boidCount slots, so only the live range is processed.
            this.modelJob.maxCount = this.boidCount;

            // Runs in batches of 16; the transform job depends on this handle, so it reads
            // finished movement data.
            var dataHandle = dataJob.ScheduleParallel(boidCount, 16, defaultDependency);
            var modelHandle = modelJob.Schedule(modelArray, dataHandle);
            // Completing here blocks until both jobs finish, which makes the copy-back below read
            // final values.
            modelHandle.Complete();

            for (int ii = 0; ii < boidCount; ++ii)
            {
                var boid = boids[ii];
                boid.data = boidDatas[ii];
            }
        }

        public void Register(BoidCore boid, GameObject model, out int updateManagerID)
        {
            // The returned ID is the boid's current slot index; the caller must keep it for
            // Unregister, and SwapBack rewrites it when the boid moves.
            updateManagerID = boidCount;

            this.boids[boidCount] = boid;
            this.modelArray.Add(model.transform);
            boidCount++;
        }

        public void Unregister(int updateManagerID)
        {
            SwapBack(updateManagerID);
        }

        void SwapBack(int index)
        {
            if (isDeallocated) return;

            // Example: with 5 boids, removing index 1 moves slot 4 into slot 1, sets its ID to 1,
            // clears slot 4, and leaves 4 boids.
            var last = boidCount - 1;
            boids[index] = boids[last];
            boids[index].updateManagerID = index;
            boids[last] = null;

            // The transform array uses the same swap-back rule, so the three stores stay aligned.
            modelArray.RemoveAtSwapBack(index);

            boidDatas[index] = boidDatas[last];
            
            // Clamped so the count never drops below zero.
            boidCount = Mathf.Max(0, boidCount - 1);
        }
    }

    [BurstCompile]
    public struct UpdateModelTransformJob : IJobParallelForTransform
    {
        [ReadOnly] private NativeArray<BoidUpdateData> boidDatas;
        public int maxCount;

        public UpdateModelTransformJob(NativeArray<BoidUpdateData> boidDatas)
        {
            this.boidDatas = boidDatas;
            this.maxCount = 0;
        }

        public void Execute(int index, TransformAccess transform)
        {
            // Guards against transform indices past the live boid range.
            if (index >= maxCount) return;

            // The model is drawn at the simulated position shifted by the model offset computed in
            // the movement job.
            transform.position = boidDatas[index].position + boidDatas[index].modelOffset;
            transform.rotation = boidDatas[index].rotation;
        }
    }

    [BurstCompile]
    public struct UpdateBoidJob : IJobFor
    {
        private NativeArray<BoidUpdateData> boidDatas;

        public float deltaTime;

        public UpdateBoidJob(NativeArray<BoidUpdateData> boidDatas)
        {
            this.boidDatas = boidDatas;
            this.deltaTime = 0f;
        }

        public void Execute(int index)
        {
            var boidData = boidDatas[index];
            boidDatas[index] = UpdateMovement(boidData);
        }

        private BoidUpdateData UpdateMovement(BoidUpdateData boidData)
        {
            var returnData = boidData;
            // Eases the height offset at 2 units per second unless an instant update is requested;
            // for example 0 to 1 at dt 0.02 takes 25 frames.
            returnData.curHeightOffset = boidData.needInstantHeightUpdate ? boidData.targetHeightOffset : Mathf.MoveTowards(boidData.curHeightOffset, boidData.targetHeightOffset, 2f * deltaTime);
            // The x and z offsets are fixed shifts of -0.25 and -0.5 applied only when their flags
            // are set; y follows the eased height offset.
            returnData.modelOffset = new float3(boidData.isATGMOffsetActive ? -0.25f : 0f, returnData.curHeightOffset, boidData.isAGLOffsetActive ? -0.5f : 0f);

            float3 deployPos = boidData.unitPos + boidData.inSquadPos;
            returnData.height = boidData.needInstantHeightUpdate ? boidData.targetHeight : Mathf.MoveTowards(boidData.height, boidData.targetHeight, 2f * deltaTime);

            // The deploy point takes the unit position plus the squad offset, with its height
            // replaced by the eased height.
            deployPos.y = boidData.height;

            returnData.deployPos = deployPos;
            // The load point sits 2 units behind the unit along its forward direction.
            returnData.loadPos = (Vector3)boidData.unitPos - (Vector3)boidData.unitForward * 2f;

            returnData.position = boidData.position;
            returnData.rotation = boidData.rotation;

            // The boid heads for the load point while undeployed or mounting, and otherwise for
            // its deploy point; either way its move noise is added.
            float3 targetPos = (!boidData.isDeployed || boidData.isMounting) ? returnData.loadPos : returnData.deployPos;
            targetPos += returnData.moveNoise;

            returnData.movePos = targetPos;
            returnData.distToMovePos = math.distance(targetPos, returnData.position);
            // Within 1 unit the previous direction is kept, so the facing does not swing or become
            // undefined as the distance nears zero.
            float3 dirToTarget = returnData.distToMovePos > 1f ? math.normalize(targetPos - returnData.position) : boidData.trueDirToMoveTarget;

            quaternion dirQ = quaternion.LookRotation(dirToTarget, new float3(0f, 1f, 0f));
            returnData.moveRot = dirQ;
            float desiredMoveSpd = boidData.maxSpeed;

            // When engaging, the boid faces from its move target toward the enemy; otherwise it
            // faces its direction of travel.
            returnData.faceRot = boidData.engagingTarget ? GetFaceTargetRot(targetPos, boidData.targetPos) : returnData.moveRot;

            if (!boidData.isDeployed)
            {
                // An undeployed boid is snapped to the load point with zero speed and keeps its
                // rotation.
                returnData.position = returnData.loadPos;
                returnData.speed = 0f;
            }
            else
            {
                float moveSpd = desiredMoveSpd;
                if (boidData.isMounting)
                {
                    // Lerp clamps its factor, so mounting speed scales from 1.5x at 2 units away
                    // to 3x at 12 or more, for example 2.25x at 7 units.
                    moveSpd *= Mathf.Lerp(1.5f, 3f, (returnData.distToMovePos - 2f) / 10f);
                }
                else
                {
                    moveSpd *= 0.5f;
                }

                // The speed accelerates at 4 per second toward the target speed while farther than
                // 0.1 units, and otherwise brakes at 6 per second to zero.
                returnData.speed = returnData.distToMovePos > 0.1f ? Mathf.MoveTowards(boidData.speed, moveSpd, 4f * deltaTime) : Mathf.MoveTowards(boidData.speed, 0f, 6f * deltaTime);
                returnData.position = MoveTowards(returnData.position, targetPos, returnData.speed * deltaTime);
                // Turning is capped at 180 degrees per second.
                returnData.rotation = RotateTowards(returnData.rotation, returnData.faceRot, 180f * deltaTime);
            }

            return returnData;
        }

        private quaternion GetFaceTargetRot(float3 movePos, float3 targetPos)
        {
            // Heights are dropped so the facing rotation only turns about the vertical axis.
            var flatMovePos = new float3(movePos.x, 0f, movePos.z);
            var flatTargetPos = new float3(targetPos.x, 0f, targetPos.z);
            float3 dirToEnemy = math.normalize(flatTargetPos - flatMovePos);
            return quaternion.LookRotation(dirToEnemy, new float3(0f, 1f, 0f));
        }

        public static float3 MoveTowards(float3 current, float3 target, float maxDistanceDelta)
        {
            var dx = target.x - current.x;
            var dy = target.y - current.y;
            var dz = target.z - current.z;
            var sqrDistance = dx * dx + dy * dy + dz * dz;
            // Returns the target when the boid is already there or when the step would overshoot
            // it.
            if (sqrDistance == 0f || sqrDistance <= maxDistanceDelta * maxDistanceDelta)
                return target;
            float distance = math.sqrt(sqrDistance);
            // Example: from (0,0,0) toward (3,4,0) with step 1, distance 5 gives (0.6, 0.8, 0).
            return new float3(current.x + dx / distance * maxDistanceDelta, current.y + dy / distance * maxDistanceDelta, current.z + dz / distance * maxDistanceDelta);
        }

        public static quaternion FromToRotation(float3 from, float3 to)
        {
            // The angle comes from the clamped dot product of the normalized vectors, and the
            // rotation axis from their cross product.
            float angle = math.acos(math.clamp(math.dot(math.normalize(from), math.normalize(to)), -1.0f, 1.0f));
            return quaternion.AxisAngle(math.normalize(math.cross(from, to)), angle);
        }

        public static quaternion RotateTowards(quaternion from, quaternion to, float maxDegreesDelta)
        {
            float angle = Angle(from, to);
            if (angle == 0.0)
                return to;
            // The step is a fraction of the remaining angle; for example 3.6 degrees of a 90
            // degree gap gives t = 0.04, and t caps at 1 to land exactly.
            float t = math.min(1f, maxDegreesDelta / angle);
            return math.slerp(from, to, t);
        }

        public static float Angle(quaternion a, quaternion b)
        {
            // The absolute dot product treats q and -q as the same rotation; doubling the acos
            // converts the half-angle to the full angle in degrees.
            return math.acos(math.min(math.abs(math.dot(a, b)), 1f)) * 2f * Mathf.Rad2Deg;
        }
    }
}
