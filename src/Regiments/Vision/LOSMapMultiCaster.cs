/*
 * Casts sight rays from one origin to a fixed set of offsets in parallel. The offsets are copied
 * once into a persistent array, and each Cast schedules LOSMultiCastJob over all of them, then
 * blocks until it finishes. The public castDatas array then holds one result per offset, by index.
 * Targets outside the play bounds are marked blocked without a ray; the rest are raised above
 * their cell's terrain level before the shared Cast march runs. Dispose frees both arrays.
 */
using meldefen.Mapping;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;

namespace meldefen.Regiments.Vision
{
    public class LOSMapMultiCaster
    {
        LOSMultiCastJob castJob;

        NativeArray<Vector3> positions;
        public NativeArray<LOSCastNativeData> castDatas;

        int count;

        VisibilityManager visMan;

        /// <summary>
        /// A default JobHandle, so the job is scheduled with no dependency.
        /// </summary>
        JobHandle uselesshandle;
        public LOSMapMultiCaster(Vector3[] positions)
        {
            this.positions = new NativeArray<Vector3>(positions, Allocator.Persistent);
            this.count = positions.Length;
            castDatas = new NativeArray<LOSCastNativeData>(positions.Length, Allocator.Persistent, NativeArrayOptions.ClearMemory);
            castJob = new LOSMultiCastJob(castDatas, LOSMap.active.mapData, this.positions, VisibilityManager.active.obscurData);

            visMan = VisibilityManager.active;

            uselesshandle = new JobHandle();
        }

        public void Dispose()
        {
            if (positions.IsCreated)
            {
                positions.Dispose();
            }
            if (castDatas.IsCreated)
            {
                castDatas.Dispose();
            }
        }

        /// <summary>
        /// Uses batches of 32 and completes at once, so castDatas is fully overwritten and readable
        /// when this returns.
        /// </summary>
        public void Cast(Vector3 from, float visRange)
        {
            castJob.from = from;
            castJob.visionLimit = visRange;

            castJob.smokeCount = visMan.obscurCount;

            castJob.ScheduleParallel(count, 32, uselesshandle).Complete();
        }



        [BurstCompile]
        public struct LOSMultiCastJob : IJobFor
        {
            public Vector3 from;

            public float visionLimit;

            public int smokeCount;


            public bool stopAtHeightBlock;
            public bool ignoreHeightDiff;

            /// <summary>
            /// Each Execute writes only its own index, which IJobFor parallel scheduling permits.
            /// </summary>
            public NativeArray<LOSCastNativeData> castRefs;

            float step;

            [ReadOnly]
            NativeArray<Vector3> positions;
            [ReadOnly]
            NativeArray<ObscurantsData> obscurData;
            [ReadOnly]
            LOSMapData mapData;

            Bounds mapBounds;

            public LOSMultiCastJob(NativeArray<LOSCastNativeData> castRefs, LOSMapData mapData, NativeArray<Vector3> positions, NativeArray<ObscurantsData> obscurData)
            {
                from = Vector3.zero;
                this.positions = positions;
                this.obscurData = obscurData;
                this.mapData = mapData;
                step = 2f;
                visionLimit = 0f;
                this.smokeCount = 0;
                this.stopAtHeightBlock = true;
                this.ignoreHeightDiff = false;

                this.mapBounds = MapInfo.GetPlayBounds();

                this.castRefs = castRefs;
            }

            /// <summary>
            /// Offsets are relative to `from`. The stored Y is discarded: the target height becomes
            /// max(0, level)*LevelHeight + 6, the same 6-unit height PlatoonSensor uses for ground
            /// units. Example: level 3 gives 3*LevelHeight + 6.
            /// </summary>
            public void Execute(int index)
            {
                Vector3 toPoint = positions[index] + from;

                if (!LOSCastUtils.IsInBounds(toPoint, mapBounds))
                {
                    castRefs[index] = MarkAsOOB(castRefs[index], from, toPoint);
                    return;
                }


                // делаем перепрыг на препятствие, если этого требуется
                mapData.SampleCell(toPoint, step, out int heightLevel, out int cellType);
                float yClamp = Mathf.Max(0, heightLevel) * LOSCell.LevelHeight;
                toPoint = new Vector3(toPoint.x, yClamp + 6f, toPoint.z);

                castRefs[index] = LOSMapCasterJobs.Cast(castRefs[index], from, toPoint, step, visionLimit, mapData, mapBounds,
                    obscurData, smokeCount, stopAtHeightBlock, ignoreHeightDiff);
            }

            /// <summary>
            /// stopPos stays zero from Clear, since no step was taken.
            /// </summary>
            LOSCastNativeData MarkAsOOB(LOSCastNativeData castRef, Vector3 from, Vector3 to)
            {
                castRef.Clear();
                castRef.from = from;
                castRef.to = to;
                castRef.hasHardBlock = true;
                castRef.isEarlyStop = true;
                return castRef;
            }
        }
    }
}
