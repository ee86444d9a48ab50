/*
 * Marches a sight ray across a byte-packed height and cover grid in fixed steps. It adds up a
 * vision reduction and a real thickness from cover cells and smoke clouds. The march stops early
 * when the ray is out of bounds, at or below terrain level, or over the thickness limit, or when
 * the reduction reaches the vision range. LOSMapCaster runs these Burst jobs synchronously on the
 * calling thread and copies the native result into a reusable LOSCastResult, which LOSCastUtils
 * then turns into a vision verdict or endpoint. Its native references are persistent allocations
 * that live until Dispose, and its constructor reads LOSMap.active and VisibilityManager.active,
 * so both must exist first.
 */
using meldefen.Mapping;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;

namespace meldefen.Regiments.Vision
{
    /// <summary>
    /// Blittable result of one cast, written by LOSMapCasterJobs.Cast inside jobs and read back on
    /// the main thread.
    /// </summary>
    public struct LOSCastNativeData
    {
        public Vector3 from;
        public Vector3 to;

        /// <summary>
        /// Last sampled position before the march ended; it stays zero if the first step already
        /// left the extended bounds.
        /// </summary>
        public Vector3 stopPos;
        public bool isEarlyStop;

        /// <summary>
        /// Range in world units that the cover crossed removes from vision; smoke multiplies the
        /// running total.
        /// </summary>
        public float visReduction;
        /// <summary>
        /// Distance walked through solid cover cells (tree, hill, wood), plus one per smoke step,
        /// and also scaled by smoke.
        /// </summary>
        public float realThickness;

        public bool hasHardBlock;
        public bool hasHedge;

        /// <summary>
        /// Cast calls this first, so a reused struct never keeps flags from an earlier ray.
        /// </summary>
        public void Clear()
        {
            from = to = stopPos = Vector3.zero;
            isEarlyStop = false;
            visReduction = 0;
            realThickness = 0;
            hasHardBlock = false;
            hasHedge = false;
        }
    }
    public struct CoverFindNativeData
    {
        public Vector3 stopPos;
        public bool isHedge;

        public void Clear()
        {
            stopPos = Vector3.zero;
            isHedge = false;
        }
    }

    /// <summary>
    /// Managed copy of a cast result; PlatoonSensor keeps one instance and refills it through
    /// CastNonAlloc.
    /// </summary>
    public class LOSCastResult
    {
        public Vector3 from;
        public Vector3 to;

        public Vector3 stopPos;
        public bool isEarlyStop;

        /// <summary>
        /// The caller's requested range, stored without the hedge or reduction adjustments.
        /// </summary>
        public float visRange;

        public float visReduction;
        public float realThickness;

        public bool hasHardBlock;
        public bool hasHedge;
        public LOSCastResult()
        {

        }


        public void SetData(LOSCastNativeData natData, float visRange)
        {
            from = natData.from;
            to = natData.to;
            this.visRange = visRange;
            visReduction = natData.visReduction;
            realThickness = natData.realThickness;
            hasHardBlock = natData.hasHardBlock;
            hasHedge = natData.hasHedge;
            stopPos = natData.stopPos;
            isEarlyStop = natData.isEarlyStop;
        }
        
    }
    
    public static class LOSCastUtils
    {
        /// <summary>
        /// Checks X and Z only, with strict inequalities, so a point lying exactly on a bound edge
        /// counts as outside.
        /// </summary>
        public static bool IsInBounds(Vector3 pos, Bounds mapBounds)
        {
            float minX = mapBounds.min.x;
            float maxX = mapBounds.max.x;
            float minZ = mapBounds.min.z;
            float maxZ = mapBounds.max.z;

            if (pos.x >= maxX || pos.x <= minX || pos.z >= maxZ || pos.z <= minZ)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The order matters: targets within GuaranteedVision are visible even through a hard
        /// block. Only after that does a hard block deny vision. Otherwise the hedge-adjusted range
        /// minus the reduction is compared with the straight distance. Example: range 500,
        /// reduction 100, no hedge gives 400, so a target at 450 is not visible.
        /// </summary>
        public static bool HasVision(LOSCastResult losCast, float visRange)
        {
            float dist = losCast.from.DistTo(losCast.to);

            if (dist <= VisionConsts.GuaranteedVision)
            {
                return true;
            }

            if (losCast.hasHardBlock)
            {
                return false;
            }

            visRange = GetModifiedVisRange(losCast.visReduction, losCast.hasHedge, visRange);

            if (visRange < dist)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Same rules as the overload above, but on the blittable struct so Burst jobs such as
        /// LOSMultiCastDataCopy can call it.
        /// </summary>
        public static bool HasVision(LOSCastNativeData losData, float visRange)
        {
            float dist = losData.from.DistTo(losData.to);

            if (dist <= VisionConsts.GuaranteedVision)
            {
                return true;
            }

            if (losData.hasHardBlock)
            {
                return false;
            }

            visRange = GetModifiedVisRange(losData.visReduction, losData.hasHedge, visRange);

            if (visRange < dist)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A successful endpoint closer than GuaranteedVision is moved out to that distance along
        /// from→to. MoveTowards never passes `to`, so the endpoint is capped there. The internal
        /// call returns true on every path.
        /// </summary>
        public static bool TryFindEndpoint(LOSCastResult losCast, out Vector3 endPoint)
        {
            bool result = TryFindEndpoint_Internal(losCast, out endPoint);

            float dist = losCast.from.DistTo(endPoint);
            if (result && dist <= VisionConsts.GuaranteedVision)
            {
                endPoint = Vector3.MoveTowards(losCast.from, losCast.to, VisionConsts.GuaranteedVision);
            }
            return result;
        }

        /// <summary>
        /// A stopped or blocked cast ends at its recorded stopPos. Otherwise the endpoint lies
        /// MaxVisionLimit, reduced by hedge and reduction, away from `from` toward `to`.
        /// </summary>
        private static bool TryFindEndpoint_Internal(LOSCastResult losCast, out Vector3 endPoint)
        {
            endPoint = Vector3.zero;
            if (losCast.hasHardBlock || losCast.isEarlyStop)
            {
                endPoint = losCast.stopPos;
                return true;
            }

            float visRange = GetModifiedVisRange(losCast.visReduction, losCast.hasHedge, VisionConsts.MaxVisionLimit);

            endPoint = Vector3.MoveTowards(losCast.from, losCast.to, visRange);

            return true;
        }

        /// <summary>
        /// The hedge multiplier applies before the reduction is subtracted, so the result is
        /// range*mult - reduction, not (range - reduction)*mult. The result can be negative.
        /// </summary>
        public static float GetModifiedVisRange(float visReduction, bool hasHedge, float visRange)
        {
            if (hasHedge)
            {
                visRange *= VisionConsts.HedgeVisionMult;
            }

            visRange -= visReduction;

            return visRange;
        }

        /// <summary>
        /// The map is a flat row-major array with xLength cells per row, and the offset shifts
        /// local positions into grid space. Example: step 2 and adjusted position (5, y, 9) give x
        /// 2, z 4, so the index is 2 + 4*xLength. The index is not range-checked, so callers keep
        /// positions inside the grid.
        /// </summary>
        public static byte GetByte(this LOSMapData mapData, Vector3 localPos, float step)
        {
            Vector3 adjPos = localPos + mapData.offset;
            int xIndex = Mathf.FloorToInt(adjPos.x / step);
            int zIndex = Mathf.FloorToInt(adjPos.z / step);

            int index = xIndex + zIndex * mapData.xLength;
            return mapData.map[index];
        }

        /// <summary>
        /// Each cell byte packs the height level in the high nibble and the cell type in the low
        /// nibble, each 0–15. Example: 0b0011_0010 gives height 3 and type 2.
        /// </summary>
        public static void SampleCell(this LOSMapData mapData, Vector3 localPos, float step, out int heightLevel, out int cellType)
        {
            byte wrapped = mapData.GetByte(localPos, step);

            heightLevel = (wrapped & 0b1111_0000) >> 4;
            cellType = wrapped & 0b0000_1111;
        }

        /// <summary>
        /// Compares squared XZ distance against each cloud's squared radius and keeps the largest
        /// visionDegradeMult covering pos. The result is never below 1, so multipliers under 1 have
        /// no effect. Only the first smokeCount entries are read.
        /// </summary>
        public static float GetMaxObscurantMod(NativeArray<ObscurantsData> obscurantsData, int smokeCount, Vector3 pos)
        {
            float maxVisMod = 1f;
            for (var i = 0; i < smokeCount; i++)
            {
                var smokeCloud = obscurantsData[i];
                var smokePos = smokeCloud.position;

                float xOffset = pos.x - smokePos.x;
                float zOffset = pos.z - smokePos.z;

                float sqrDist = xOffset * xOffset + zOffset * zOffset;

                if (sqrDist <= smokeCloud.squaredRadius)
                {
                    if (maxVisMod < smokeCloud.visionDegradeMult)
                    {
                        maxVisMod = smokeCloud.visionDegradeMult;
                    }
                }
            }

            return maxVisMod;
        }

        /// <summary>
        /// Tree and wood cells use the standard cover multiplier and hill cells the weak one. All
        /// three also add their step to real thickness. Cells within the pushout distance of the
        /// ray start use the clear multiplier instead. Any other type, hedge and empty included,
        /// adds only clear-rate reduction and no real thickness.
        /// </summary>
        public static void AddThickness(float step, int cellType, bool isPushout, ref float visReduction, ref float realThickness)
        {
            if (cellType == (int)CellType.Tree)
            {
                visReduction += step * (isPushout ? VisionConsts.ClearThicknessMult : VisionConsts.StandardCoverThicknessMult);
                realThickness += step;
            }
            else if (cellType == (int)CellType.Hill)
            {
                visReduction += step * (isPushout ? VisionConsts.ClearThicknessMult : VisionConsts.WeakCoverThicknessMult);
                realThickness += step;
            }
            else if (cellType == (int)CellType.Wood)
            {
                visReduction += step * (isPushout ? VisionConsts.ClearThicknessMult : VisionConsts.StandardCoverThicknessMult);
                realThickness += step;
            }
            else
            {
                visReduction += step * VisionConsts.ClearThicknessMult;
            }
        }
    }

    public class LOSMapCaster
    {
        LOSMapCasterJobs.LOSCastJob castJob;
        LOSMapCasterJobs.LOSFindCoverJob coverFindJob;

        NativeReference<LOSCastNativeData> castData;
        NativeReference<CoverFindNativeData> coverFindData;

        VisibilityManager visMan;
        public LOSMapCaster()
        {
            castData = new NativeReference<LOSCastNativeData>(Allocator.Persistent);
            coverFindData = new NativeReference<CoverFindNativeData>(Allocator.Persistent);

            // Both jobs capture the map data and obscurant array once here; only per-cast fields
            // are reassigned later.
            castJob = new LOSMapCasterJobs.LOSCastJob(castData, LOSMap.active.mapData, VisibilityManager.active.obscurData);
            coverFindJob = new LOSMapCasterJobs.LOSFindCoverJob(coverFindData, LOSMap.active.mapData);

            visMan = VisibilityManager.active;
        }

        public void Dispose()
        {
            castData.Dispose();
            coverFindData.Dispose();
        }

        /// <summary>
        /// The job is a struct field, so setting its fields and calling Run executes on this thread
        /// with those values, and castData is filled before SetData reads it. smokeCount is
        /// refreshed each call because the active obscurant count changes. stopAtHeightBlock and
        /// ignoreHeightDiff keep the constructor defaults, true and false.
        /// </summary>
        public void CastNonAlloc(Vector3 from, Vector3 to, float visRange, ref LOSCastResult castResult)
        {
            castJob.from = from;
            castJob.to = to;
            castJob.visionLimit = visRange;

            castJob.smokeCount = visMan.obscurCount;

            castJob.Run();

            castResult.SetData(castData.Value, visRange);
        }
        /// <summary>
        /// Allocates a fresh result on every call; use CastNonAlloc to reuse one.
        /// </summary>
        public LOSCastResult Cast(Vector3 from, Vector3 to, float visRange)
        {
            LOSCastResult result = new LOSCastResult();
            CastNonAlloc(from, to, visRange, ref result);
            return result;
        }

        /// <summary>
        /// Walks toward `to` and reports true when the walk stopped on cover before reaching it.
        /// Because the job moves with MoveTowards, an unobstructed walk ends exactly at `to` and
        /// yields false. The height check is switched on for this query.
        /// </summary>
        public bool FindCover(Vector3 from, Vector3 to, out Vector3 pos, out bool isHedge)
        {
            coverFindJob.from = from;
            coverFindJob.to = to;

            coverFindJob.stopAtHeightBlock = true;

            coverFindJob.Run();

            pos = coverFindData.Value.stopPos;
            isHedge = coverFindData.Value.isHedge;

            return pos != to;
        }
    }

    public static class LOSMapCasterJobs
    {
        /// <summary>
        /// Runs ceil(distance/step) fixed-length steps. Example: distance 101 and step 2 give 51
        /// steps, so the last sample lands 1 unit past `to`. When from equals to, no step runs and
        /// the normalized zero vector is never used.
        /// </summary>
        public static LOSCastNativeData Cast(LOSCastNativeData castData, Vector3 fromV3, Vector3 toV3, float step,
            float visionLimit, LOSMapData mapData, Bounds mapBounds, NativeArray<ObscurantsData> obscurData, int smokeCount,
            bool stopAtHeightBlock, bool ignoreHeightDiff)
        {
            float3 from = fromV3;
            float3 to = toV3;
            int iters = Mathf.CeilToInt(math.distance(from, to) / step);
            castData.Clear();

            castData.from = fromV3;
            castData.to = toV3;

            float3 castPos = from;
            float3 stepVec = math.normalize(to - from);

            float visRange = visionLimit;

            // Steps before this index count as pushout. Cover the ray starts in then costs only
            // the clear rate and cannot set the hedge flag.
            int heightPushOutIter = Mathf.FloorToInt(VisionConsts.CoverPushout / step);

            // The ray may run 25 units past the play bounds before it is cut off as a hard block.
            float oobOffset = 25f;
            float minX = mapBounds.min.x - oobOffset;
            float maxX = mapBounds.max.x + oobOffset;
            float minZ = mapBounds.min.z - oobOffset;
            float maxZ = mapBounds.max.z + oobOffset;

            for (int i = 0; i < iters; i++)
            {
                castPos += stepVec * step;
                if (castPos.x >= maxX || castPos.x <= minX || castPos.z >= maxZ || castPos.z <= minZ)
                {
                    castData.hasHardBlock = true;
                    castData.isEarlyStop = true;
                    break;
                }

                // Recorded before sampling, so stopPos holds the position where any later break
                // happened.
                castData.stopPos = castPos;

                mapData.SampleCell(castPos, step, out int heightLevel, out int cellType);

                // получаем высоту, на которой обзор станет прерванным
                float blockBaseThreshold = heightLevel * LOSCell.LevelHeight;
                // Non-empty cells reach LOSBlockHeight above their ground level; empty cells add
                // nothing above the ground.
                float blockRoofThreshold = blockBaseThreshold + (cellType == (int)CellType.None ? 0f : VisionConsts.LOSBlockHeight); // крыша

                // A ray at or below terrain level ends as a hard block, but only when
                // stopAtHeightBlock is set.
                if (castPos.y <= blockBaseThreshold && stopAtHeightBlock)
                {
                    castData.hasHardBlock = true;
                    castData.isEarlyStop = true;
                    break;
                }

                if (castPos.y <= blockRoofThreshold || ignoreHeightDiff) // впереди непроницаемая преграда
                {
                    bool isPushout = i < heightPushOutIter;

                    LOSCastUtils.AddThickness(step, cellType, isPushout, ref castData.visReduction, ref castData.realThickness);
                    if (cellType == (int)CellType.Hedge)
                    {
                        // The hedge counts once and only outside pushout. Shrinking the local
                        // visRange lets the reduction test below reflect it, as
                        // GetModifiedVisRange does later.
                        if (!castData.hasHedge && !isPushout)
                        {
                            castData.hasHedge = true;
                            visRange *= VisionConsts.HedgeVisionMult;
                        }
                    }
                }

                // Each smoke step adds 1 to real thickness and then multiplies the whole running
                // totals, not just this step's share. Example: multiplier 2 and thickness 4 give
                // (4+1)*2 = 10, so smoke compounds quickly.
                float visibilityMod = LOSCastUtils.GetMaxObscurantMod(obscurData, smokeCount, castPos);
                if (visibilityMod > 1f)
                {
                    castData.realThickness += 1;
                }

                castData.visReduction *= visibilityMod;
                castData.realThickness *= visibilityMod;

                if (castData.realThickness >= VisionConsts.RealThicknessLimit) // слишком много здесь плотного
                {
                    castData.isEarlyStop = true;
                    castData.hasHardBlock = true; // marks absolute rather than partial obscurity
                    break;
                }
                // Reduction reaching the range stops the ray without a hard block, so the target
                // counts as obscured rather than cut off.
                if (castData.visReduction >= visRange) // непроницаемая преграда
                {
                    castData.isEarlyStop = true;
                    break;
                }
            }

            return castData;
        }

        /// <summary>
        /// Burst job around Cast with a fixed 2-unit step; the result is read and written through
        /// castRef.
        /// </summary>
        [BurstCompile]
        public struct LOSCastJob : IJob
        {
            public Vector3 from;
            public Vector3 to;
            
            public float visionLimit;

            public int smokeCount;

            public bool stopAtHeightBlock;
            public bool ignoreHeightDiff;

            public NativeReference<LOSCastNativeData> castRef;

            float step;

            [ReadOnly]
            LOSMapData mapData;
            [ReadOnly]
            NativeArray<ObscurantsData> obscurDatas;

            Bounds mapBounds;

            /// <summary>
            /// visionLimit starts at -1 and is set per cast by LOSMapCaster before Run.
            /// </summary>
            public LOSCastJob(NativeReference<LOSCastNativeData> castRef, LOSMapData mapData, NativeArray<ObscurantsData> obscurDatas)
            : this(Vector3.zero, Vector3.zero, -1f, castRef, mapData, obscurDatas)
            {

            }

            public LOSCastJob(Vector3 from, Vector3 to, float visionLimit, NativeReference<LOSCastNativeData> castRef, LOSMapData mapData, NativeArray<ObscurantsData> obscurDatas)
            {
                this.from = from;
                this.to = to;
                this.mapData = mapData;
                this.obscurDatas = obscurDatas;

                step = 2f;
                this.visionLimit = visionLimit;

                smokeCount = 0;
                stopAtHeightBlock = true;
                ignoreHeightDiff = false;

                this.castRef = castRef;

                // The play bounds are read once here, so later changes to them are not seen by
                // this job.
                mapBounds = MapInfo.GetPlayBounds();
            }

            /// <summary>
            /// Passes the current value in for Cast to clear and fill, then writes the result back,
            /// since NativeReference.Value returns a copy.
            /// </summary>
            public void Execute()
            {
                castRef.Value = LOSMapCasterJobs.Cast(castRef.Value, from, to, step, visionLimit, mapData, mapBounds, 
                    obscurDatas, smokeCount, stopAtHeightBlock, ignoreHeightDiff);
            }
        }

        /// <summary>
        /// Turns each cast result into 0 or 1 in parallel with HasVision. visionRange stays -1
        /// until it is set, and with -1 only targets within GuaranteedVision count as visible.
        /// </summary>
        [BurstCompile]
        public struct LOSMultiCastDataCopy : IJobFor
        {
            [ReadOnly]
            NativeArray<LOSCastNativeData> castRefs;
            [WriteOnly]
            NativeArray<int> data; // 0 by default == NoVis, 1 == Vis
            public float visionRange;
            public LOSMultiCastDataCopy(NativeArray<LOSCastNativeData> castRefs, NativeArray<int> data)
            {
                this.castRefs = castRefs;
                this.data = data;
                visionRange = -1f;
            }

            public void Execute(int index)
            {
                bool result = LOSCastUtils.HasVision(castRefs[index], visionRange);

                data[index] = result ? 1 : 0;
            }
        }

        [BurstCompile]
        public struct LOSFindCoverJob : IJob
        {
            public Vector3 from;
            public Vector3 to;

            public bool stopAtHeightBlock;
            public NativeReference<CoverFindNativeData> dataRef;

            float step;

            [ReadOnly]
            NativeArray<byte> map;
            LOSMapData mapData;
            public LOSFindCoverJob(NativeReference<CoverFindNativeData> dataRef, LOSMapData mapData)
            : this(Vector3.zero, Vector3.zero, dataRef, mapData)
            {

            }

            public LOSFindCoverJob(Vector3 from, Vector3 to, NativeReference<CoverFindNativeData> dataRef, LOSMapData mapData)
            {
                this.from = from;
                this.to = to;
                this.map = mapData.map;
                this.mapData = mapData;

                step = 2f;

                stopAtHeightBlock = false;

                this.dataRef = dataRef;
            }

            /// <summary>
            /// Steps with MoveTowards so the walk never passes `to`. It stops on the first hill,
            /// wood or tree cell whatever the ray height, or on a hedge, which also sets isHedge.
            /// The terrain-level check uses only the base height and applies only when
            /// stopAtHeightBlock is set: false by default, true from FindCover. The data is copied,
            /// edited and written back, since Value returns a copy.
            /// </summary>
            public void Execute()
            {
                int iters = Mathf.CeilToInt(from.DistTo(to) / step);

                var coverData = dataRef.Value;
                coverData.Clear();

                Vector3 castPos = from;
                for (int i = 0; i < iters; i++)
                {
                    castPos = Vector3.MoveTowards(castPos, to, step);
                    coverData.stopPos = castPos;

                    mapData.SampleCell(castPos, step, out int heightLevel, out int cellType);

                    // получаем высоту, на которой обзор станет прерванным
                    float blockThreshold = heightLevel * LOSCell.LevelHeight;
                    if ((castPos.y <= blockThreshold && stopAtHeightBlock) || (cellType == (int)CellType.Hill || cellType == (int)CellType.Wood 
                        || cellType == (int)CellType.Tree))
                    {
                        break;
                    }

                    if (cellType == (int)CellType.Hedge)
                    {
                        coverData.isHedge = true;
                        break;
                    }
                }

                dataRef.Value = coverData;
            }
        }
    }
}
