/*
 * Builds a grid of square height tiles over the map bounds, plus one far tile used for any
 * position outside that grid, and writes each height provider's closed outline into the tiles'
 * 16-bit height samples. UpdateMHDs rebuilds the grid and passes each provider to ApplyHDP.
 * ApplyHDP picks the tiles under the provider's XZ bounds and calls Adjust on each. Adjust copies
 * a tile's samples into native arrays and runs five Burst jobs strictly in order: short to float,
 * distance to the outline, inside sign, blend, float to short. Then it copies the result back.
 * GetHeight reads the samples back, and a tile that was never touched returns its uniformHeight.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Unity.Mathematics;
using Unity.Burst;
using Unity.Jobs;
using Unity.Collections;
using meldefen.Math3d;

namespace meldefen.Mapping.HeightLayout {
    public class MapHeightArray : SceneBehaviour {
        public static SceneSingletonAccessor<MapHeightArray> ia = new SceneSingletonAccessor<MapHeightArray>( false );
        /// <summary>
        /// Can be null, for example when no instance is registered; the gizmo component checks for
        /// that before use.
        /// </summary>
        public static MapHeightArray active { get { return ia.instance; } }

        /// <summary>
        /// Stored flat with x varying fastest: the tile in column x and row z is at x + z *
        /// xLength.
        /// </summary>
        public MapHeightData[] MHDs;
        /// <summary>
        /// Not stored in MHDs. GetMHD returns it for every position that falls outside the grid.
        /// </summary>
        public MapHeightData farMHD;
        [SerializeField] protected int xLength;
        [SerializeField] protected int zLength;
        /// <summary>
        /// The map's XZ extents, added to positions in GetID so that a position of -extents falls
        /// in column 0. The bounds center itself is never used, here or in the tile constructor.
        /// </summary>
        [SerializeField] protected Vector3 offset;
        private float mhaStep => MapHeightConst.mhaStep;

        public void UpdateMHDs() {
            Bounds mapBounds = MapInfo.GetBounds();
            offset = mapBounds.extents._XZ();
            // Rounded up so the whole map is covered. For example, a map 1000 wide with mhaStep
            // 256 gives ceil(3.9) = 4 columns spanning 1024, so the last column reaches past the
            // map edge.
            xLength = Mathf.CeilToInt( mapBounds.size.x / mhaStep );
            zLength = Mathf.CeilToInt( mapBounds.size.z / mhaStep );
            farMHD = new MapHeightData( MapHeightConst.farMHAid );
            // Reallocated on every call, so all earlier tiles and their samples are dropped and
            // every provider is applied again from scratch.
            MHDs = new MapHeightData[xLength * zLength];

            for ( int xx = 0; xx < xLength; xx++ ) {
                for ( int zz = 0; zz < zLength; zz++ ) {
                    int flatID = xx + zz * xLength;
                    MHDs[flatID] = new MapHeightData( xx, zz, flatID );
                }
            }

            // Providers are applied in list order. Max, Min and Add each give the same result in
            // any order on their own, but when modes mix the order changes the result.
            List<HeightDataProvider> adjustors = MapHeightUtils.GetHDPs();
            for ( int i = 0; i < adjustors.Count; i++ ) {
                ApplyHDP( adjustors[i] );
            }
        }

        protected void ApplyHDP( HeightDataProvider hdp ) {
            // A corner outside the grid returns farMHD, whose idX and idZ hold its id rather than
            // a grid index. Those start and end values are replaced just below.
            MapHeightData min = GetMHD( hdp.bounds.min._XZ() );
            MapHeightData max = GetMHD( hdp.bounds.max._XZ() );
            int xStart = min.idX;
            int zStart = min.idZ;
            // The +1 makes the end bounds exclusive for the loops below.
            int xEnd = max.idX + 1;
            int zEnd = max.idZ + 1;

            // If either axis of a corner is off-grid, both axes are widened to the grid edge. The
            // rectangle can therefore contain tiles the provider misses, and IsAffecting filters
            // them out.
            if ( min == farMHD ) {
                xStart = 0;
                zStart = 0;
            }

            if ( max == farMHD ) {
                xEnd = xLength;
                zEnd = zLength;
            }

            for ( int xx = xStart; xx < xEnd; xx++ ) {
                for ( int zz = zStart; zz < zEnd; zz++ ) {
                    MapHeightData mhd = MHDs[xx + zz * xLength];
                    if ( mhd.IsAffecting( hdp.bounds ) )
                        Adjust( mhd, hdp );
                }
            }

            // The far tile is not in MHDs, so it gets its own bounds test on every provider.
            if ( farMHD.IsAffecting( hdp.bounds ) )
                Adjust( farMHD, hdp );
        }

        public void Adjust( MapHeightData mhd, HeightDataProvider hdp ) {
            // Lazily allocates zeroed samples. A tile's first provider therefore blends against 0,
            // not against uniformHeight.
            if ( !mhd.isInitialized ) mhd.Initialize();

            // Declared before the try so the finally block can dispose all five native buffers,
            // including the path and sample-point arrays held in pathData and pointsData.
            HDPHeightAdjustNativeData natData = new();

            try {
                natData.shortHeights = new NativeArray<short>( mhd.heights, Allocator.Persistent );
                natData.heights = new NativeArray<float>( mhd.heights.Length, Allocator.Persistent );
                natData.distances = new NativeArray<float>( mhd.heights.Length, Allocator.Persistent );
                // pathNative is handed to pathData and released through natData.Dispose.
                NativeArray<Vector3> pathNative = new ( hdp.boundary.points.ToArray(), Allocator.Persistent );
                natData.pathData = new MapJobUtils.PointArrayNativeData( pathNative, hdp.boundary.Count );

                // shape points
                Vector3[] shapePoints = new Vector3[mhd.xLength * mhd.zLength];
                // Sample positions start at the tile's min corner and advance by step, at y = 0.
                // The index layout matches mhd.heights, so position i and height i describe the
                // same sample.
                for ( int xx = 0; xx < mhd.xLength; xx++ ) {
                    for ( int zz = 0; zz < mhd.zLength; zz++ ) {
                        int flatID = mhd.GetFlatID( xx, zz );
                        shapePoints[flatID] = mhd.GetPos( xx, zz );
                    }
                }
                NativeArray<Vector3> pointsNative = new ( shapePoints, Allocator.Persistent );
                natData.pointsData = new MapJobUtils.PointArrayNativeData( pointsNative, shapePoints.Length );

                // Job settings
                int count = natData.pointsData.count;
                // Initialize the jobs
                ToFloatHeightJob toFloatHeightJob = new ToFloatHeightJob( natData );
                // All jobs hold the same natData arrays, so they must not run at the same time.
                PathDistanceJob distJob = new PathDistanceJob( natData );
                IsInsidePathJob insideJob = new IsInsidePathJob( natData );
                HDPHeightAdjustJob hdpJob = new HDPHeightAdjustJob( hdp, natData );
                ToShortHeightJob toShortJob = new ToShortHeightJob( natData );

                // Each job waits on the previous handle. The distance job must finish before
                // IsInsidePathJob rewrites the sign in that same array, and the blend must read
                // the signed values. The batch size is 4 iterations per work unit.
                JobHandle h2flHandle = toFloatHeightJob.ScheduleParallel( count, 4, new JobHandle() );
                JobHandle distHandle = distJob.ScheduleParallel( count, 4, h2flHandle );
                JobHandle insideHandle = insideJob.ScheduleParallel( count, 4, distHandle );
                JobHandle hdpHandle = hdpJob.ScheduleParallel( count, 4, insideHandle );
                JobHandle h2shHandle = toShortJob.ScheduleParallel( count, 4, hdpHandle );

                // Blocks until the whole chain has finished. The copy-back and the disposal in
                // finally both depend on it.
                h2shHandle.Complete();
                // The lengths match because shortHeights was created from mhd.heights.
                natData.shortHeights.CopyTo( mhd.heights );
            } finally {
                // Dispose of the native arrays
                natData.Dispose();
            }
        }

        public float GetHeight( Vector3 pos ) {
            MapHeightData mhd = GetMHD( pos );
            // Uninitialized tiles have no sample array, so a position over such a tile, or over
            // the far tile before any provider touched it, gets the flat uniformHeight.
            if ( !mhd.isInitialized ) return mhd.uniformHeight;
            else return mhd.GetHeight( pos );
        }

        public MapHeightData GetMHD( Vector3 position ) {
            GetID( position, out int xx, out int zz );
            // Any cell index outside 0..length-1 on either axis falls back to the far tile.
            if ( xx >= xLength || xx < 0 || zz < 0 || zz >= zLength ) return farMHD;
            return MHDs[xx + zz * xLength];
        }

        /// <summary>
        /// Uses the same range test as GetMHD, so it is true exactly when GetMHD would return
        /// farMHD.
        /// </summary>
        public bool IsPositionInFarscape( Vector3 position ) {
            GetID( position, out int xx, out int zz );
            if ( xx >= xLength || xx < 0 || zz < 0 || zz >= zLength ) return true;
            return false;
        }

        protected void GetID( Vector3 position, out int xx, out int zz ) {
            Vector3 p = position + offset;
            // FloorToInt makes positions just below the grid map to -1 (off-grid) rather than 0.
            // For example, with extents.x 500 and mhaStep 256, x = -500 gives column 0 and x = 20
            // gives 520 / 256, which is column 2.
            xx = Mathf.FloorToInt( p.x / mhaStep );
            zz = Mathf.FloorToInt( p.z / mhaStep );
        }
    }

    public class MapHeightArrayGizmos : MonoBehaviour {
        public bool isActive;

        /// <summary>
        /// Draws each grid tile's XZ outline with its flat id and whether it has samples, only
        /// while the component is active and selected. The far tile is not drawn.
        /// </summary>
        private void OnDrawGizmosSelected() {
            if ( !isActive ) return;
            MapHeightArray mha = MapHeightArray.active;
            if ( mha == null ) return;
            if ( mha.MHDs.IsNullOrEmpty() ) return;
            for ( int i = 0; i < mha.MHDs.Length; i++ ) {
                MapHeightData mhd = mha.MHDs[i];
                Bounds bounds = mhd.GetBounds();
                Visualizer.basics( eVisType.Gizmo ).BoundsXZ( bounds, Color.magenta / 2 );

                Color color = Color.Lerp( Color.magenta, Color.green, 0.5f );
                GizmoText.DrawText( mhd.idFlat + "\n" + (mhd.isInitialized ? "Initialized" : "---"), bounds.center, color, 12, 20 );
            }
        }
    }

    [Serializable]
    public class MapHeightData {
        public Bounds bounds;
        public short[] heights;
        public int xLength;
        public int zLength;
        public bool isInitialized;
        public float uniformHeight;
        public int idX;
        public int idZ;
        public int idFlat;
        public float step;

        public MapHeightData( int xx, int zz, int id, float uniformHeight = 0 ) {
            step = MapHeightConst.step;
            float mhdLength = MapHeightConst.mhaStep;

            idX = xx;
            idZ = zz;
            idFlat = id;
            this.uniformHeight = uniformHeight;
            // For example, a tile side of 256 with step 3 gives ceil(85.3) = 86 samples. The last
            // sample then sits at 255 from the min corner, and no sample lies on the far edge.
            xLength = Mathf.CeilToInt( mhdLength / step );
            zLength = Mathf.CeilToInt( mhdLength / step );

            Bounds mapBounds = MapInfo.GetBounds();
            // The center is (index + 0.5) * tile size minus the map extents. With extents.x 500
            // and a tile side of 256, tile 0 is centered at -372 and starts at -500, matching
            // GetID in MapHeightArray.
            Vector3 c = new Vector3( xx * mhdLength, 0, zz * mhdLength ) - mapBounds.extents._XZ() + Vector3.one._XZ() * mhdLength / 2;
            Vector3 sz = new Vector3( mhdLength, 250f, mhdLength );
            bounds = new Bounds( c, sz );
            isInitialized = false;
        }

        /// <summary>
        /// Builds the far tile: 128 samples at step 256 span exactly the 32768 box, centered on the
        /// origin, so its min corner is at -16384. The one id fills all three index fields.
        /// </summary>
        public MapHeightData( int id ) {
            idX = id;
            idZ = id;
            idFlat = id;
            uniformHeight = 0;
            xLength = 128;
            zLength = 128;
            step = 256f;

            Vector3 c = Vector3.zero;
            Vector3 sz = new Vector3( 32768, 250f, 32768 );
            bounds = new Bounds( c, sz );
            isInitialized = false;
        }

        public int GetFlatID( int xx, int zz ) {
            return xx + zz * xLength;
        }

        public Vector3 GetPos( int xx, int zz ) {
            return new Vector3( bounds.min.x + xx * step, 0, bounds.min.z + zz * step );
        }

        #region Integrity Checks
        /// <summary>
        /// A full 3D test, so the 250-high box centered at y = 0 also limits y to -125..125.
        /// </summary>
        public bool IsAffecting( Vector3 pos ) {
            return bounds.Contains( pos );
        }

        public bool IsAffecting( Bounds otherBounds ) {
            return bounds.IntersectsXZ( otherBounds );
        }

        public bool IsAffecting( MPath mPath ) {
            return Intersections.PathBoundsIntersection( mPath, this.bounds );
        }
        #endregion

        public Bounds GetBounds() {
            // just for compatibility
            return bounds;
        }

        public float GetHeight( Vector3 pos ) {
            // The query's y is replaced with the box center so only XZ decides. Positions outside
            // the tile return 0.
            if ( !IsAffecting( new Vector3( pos.x, bounds.center.y, pos.z ) ) ) return 0;

            GetCellIdByPos( pos, out int xx, out int zz );
            // Returns the sample at or below the position on each axis, with no interpolation
            // between samples.
            return MapHeightUtils.toFloat( GetValue( xx, zz ) );
        }

        /// <summary>
        /// Calling it again does nothing, so existing samples are never cleared.
        /// </summary>
        public void Initialize() {
            if ( isInitialized ) return;
            heights = new short[xLength * zLength];
            isInitialized = true;
        }

        protected void GetCellIdByPos( Vector3 position, out int xx, out int zz ) {
            Vector3 pos = position - bounds.min;
            xx = Mathf.FloorToInt( pos.x / step );
            zz = Mathf.FloorToInt( pos.z / step );

            // The clamp sends positions past the last sample, including the tile's max edge that
            // Contains accepts, to the last row or column.
            xx = Mathf.Clamp( xx, 0, xLength - 1 );
            zz = Mathf.Clamp( zz, 0, zLength - 1 );
        }

        protected short GetValue( int x, int z ) {
            try {
                return heights[x + z * xLength];
            } catch ( Exception e ) {
                throw e;
            }
        }
    }
    #region Jobs
    /// <summary>
    /// The native buffers shared by the five jobs in Adjust. distances holds unsigned distances
    /// first and signed distances after IsInsidePathJob.
    /// </summary>
    public struct HDPHeightAdjustNativeData {
        public MapJobUtils.PointArrayNativeData pathData;
        public MapJobUtils.PointArrayNativeData pointsData;
        public NativeArray<float> distances;
        public NativeArray<float> heights;
        public NativeArray<short> shortHeights;
        public void Dispose() {
            pathData.Dispose();
            pointsData.Dispose();
            distances.Dispose();
            heights.Dispose();
            shortHeights.Dispose();
        }
    }

    /// <summary>
    /// Combines one provider into the sample heights. Only samples at least slopeBlend inside the
    /// outline are changed.
    /// </summary>
    [BurstCompile]
    public struct HDPHeightAdjustJob : IJobFor {
        [ReadOnly] public NativeArray<Vector3> points;
        [ReadOnly] public NativeArray<float> distances;
        /// <summary>
        /// The float working copy of the tile's heights, written in place for samples inside the
        /// band.
        /// </summary>
        public NativeArray<float> mhdHeights;
        public int count;
        public float slopeBlend;
        public float slopeLength;
        public float flatLevel;
        public eHeightDataMode heightMode;
        public bool hasNoise;
        public float perlinVal;
        public float perlinStep;

        #region Constructors
        public HDPHeightAdjustJob( HeightDataProvider hdp, HDPHeightAdjustNativeData natData ) {
            this.points = natData.pointsData.points;
            this.distances = natData.distances;
            this.mhdHeights = natData.heights;
            this.count = natData.pointsData.count;
            this.slopeBlend = hdp.slopeBlend;
            this.slopeLength = hdp.slopeLength;
            this.flatLevel = hdp.flatLevel;
            this.heightMode = hdp.heightMode;
            this.hasNoise = hdp.hasHeightNoise;
            this.perlinVal = hdp.perlinVal;
            this.perlinStep = hdp.perlinStep;
        }
        #endregion

        public void Execute( int index ) {
            var point = points[index];
            var height = mhdHeights[index];
            var dist = distances[index];

            // Distances are negative inside the outline. Adding slopeBlend keeps the band
            // slopeBlend wide just inside the outline out, so the slope starts that far in.
            dist += slopeBlend;

            // Samples outside the outline, or inside it by less than slopeBlend, keep their
            // height.
            if ( dist > 0 )
                return;

            // With slopeLength 20, slopeBlend 5 and flatLevel 10, a sample 15 inside gives -10,
            // then |−10| / 15 = 0.67, so the height is 6.67. From 20 inside onward, Mathf.Lerp
            // clamps t and the height stays at 10.
            var distHeight = MapHeightUtils.HeightAtDistance( dist, slopeLength, slopeBlend, flatLevel );
            // Combines the slope height with the current height using the provider's mode, adding
            // noise first if it is enabled.
            height = MapHeightUtils.HeightAtDistance( point, height, distHeight, hasNoise, perlinStep, perlinVal, heightMode );
            mhdHeights[index] = height;
        }
    }

    [BurstCompile]
    public struct PathDistanceJob : IJobFor {
        [ReadOnly] NativeArray<Vector3> path;
        [ReadOnly] NativeArray<Vector3> points;
        public NativeArray<float> distances;

        private int count;
        private int pathLength;

        #region Constructors
        public PathDistanceJob( MapJobUtils.PointArrayNativeData pathData,
        MapJobUtils.PointArrayNativeData pointsData,
        NativeArray<float> distances ) {
            this.path = pathData.points;
            this.pathLength = pathData.count;
            this.points = pointsData.points;
            this.count = pointsData.count;
            this.distances = distances;
        }

        public PathDistanceJob( HDPHeightAdjustNativeData natData ) {
            this.path = natData.pathData.points;
            this.pathLength = natData.pathData.count;
            this.points = natData.pointsData.points;
            this.count = natData.pointsData.count;
            this.distances = natData.distances;
        }
        #endregion

        public void Execute( int index ) {
            float curDist = Mathf.Infinity;
            Vector3 point = points[index];

            for ( int i = 0; i < pathLength; i++ ) {
                // The modulo joins the last vertex back to the first, so the closing edge is
                // included.
                float dist = Queries.DistancePointToLineSegment( path[i], path[( i + 1 ) % pathLength], point );
                if ( dist < curDist ) curDist = dist;
            }

            distances[index] = curDist;
        }
    }

    [BurstCompile]
    public struct IsInsidePathJob : IJobFor {
        [ReadOnly] NativeArray<Vector3> path;
        [ReadOnly] NativeArray<Vector3> points;
        public NativeArray<float> results;

        private int count;
        private int pathLength;

        #region Constructors
        public IsInsidePathJob( MapJobUtils.PointArrayNativeData pathData,
        MapJobUtils.PointArrayNativeData pointsData,
        NativeArray<float> results ) {
            this.path = pathData.points;
            this.pathLength = pathData.count;
            this.points = pointsData.points;
            this.count = pointsData.count;
            this.results = results;
        }

        public IsInsidePathJob( HDPHeightAdjustNativeData natData ) {
            this.path = natData.pathData.points;
            this.pathLength = natData.pathData.count;
            this.points = natData.pointsData.points;
            this.count = natData.pointsData.count;
            this.results = natData.distances;
        }
        #endregion

        public void Execute( int index ) {
            Vector3 point = points[index];
            // Abs guards against any existing sign before the inside test applies its own.
            results[index] = Mathf.Abs( results[index] ) * ( IsPointInPathXZ( point ) ? -1 : 1 );
        }

        /// <summary>
        /// Even-odd ray test in XZ. prevIndex trails i as the previous vertex and starts at the
        /// last vertex, which closes the polygon.
        /// </summary>
        private bool IsPointInPathXZ( Vector3 testPoint ) {
            bool result = false;
            int prevIndex = pathLength - 1;
            for ( int i = 0; i < pathLength; i++ ) {
                // Only edges that cross the horizontal line through the point count. The < / >=
                // pair counts a vertex lying exactly on that line for one edge only.
                if ( ( path[i].z < testPoint.z && path[prevIndex].z >= testPoint.z )
                    || path[prevIndex].z < testPoint.z && path[i].z >= testPoint.z ) {
                    // The x of the crossing. The division is safe because a crossing edge has
                    // different z values at its ends. A crossing left of the point toggles the
                    // result.
                    if ( path[i].x + ( testPoint.z - path[i].z ) / ( path[prevIndex].z - path[i].z ) * ( path[prevIndex].x - path[i].x )
                        < testPoint.x ) {
                        result = !result;
                    }
                }
                prevIndex = i;
            }
            return result;
        }
    }

    [BurstCompile]
    public struct ToFloatHeightJob : IJobFor {
        public NativeArray<float> heights;
        public NativeArray<short> shortHeights;

        #region Constructors
        public ToFloatHeightJob( HDPHeightAdjustNativeData natData ) {
            this.heights = natData.heights;
            this.shortHeights = natData.shortHeights;
        }
        #endregion

        public void Execute( int index ) {
            // Turns stored hundredths back into world heights before the blend.
            heights[index] = MapHeightUtils.toFloat( shortHeights[index] );
        }
    }

    [BurstCompile]
    public struct ToShortHeightJob : IJobFor {
        public NativeArray<float> heights;
        public NativeArray<short> shortHeights;

        #region Constructors
        public ToShortHeightJob( HDPHeightAdjustNativeData natData ) {
            this.heights = natData.heights;
            this.shortHeights = natData.shortHeights;
        }
        #endregion

        public void Execute( int index ) {
            // Rounds to hundredths and clamps to the short range; see MapHeightUtils.toShort.
            shortHeights[index] = MapHeightUtils.toShort( heights[index] );
        }
    }
    #endregion
}
