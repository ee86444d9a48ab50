/*
 * Editor components that rewrite the MapPath on the same GameObject. Breakdown subtracts offset
 * cells of a noisy grid from the path shape and replaces the shape with the pieces that remain.
 * Deform shifts the interior control points in one random direction, weaker with distance from a
 * random point on the path. Refine subtracts randomly sized and rotated rectangles placed along
 * the border.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using meldefen.Math3d;

namespace meldefen.Mapping.Markup.MapPaths {
    [ExecuteInEditMode]
    public abstract class MapPathToolBase : MonoBehaviour {
        [SerializeField, Space( 3 )]
        protected MapPath mapPath;

        /// <summary>
        /// mapPath is fetched again on both Awake and OnEnable, so the component stays linked after
        /// it is re-enabled.
        /// </summary>
        protected virtual void Awake() {
            mapPath = GetComponent<MapPath>();
        }

        protected virtual void OnEnable() {
            mapPath = GetComponent<MapPath>();
        }
    }

    public class MapPathToolBreakdown : MapPathToolBase {
        public int breakdownSteps = 2;
        public float breakdownGap = 4;
        public float breakdownNoise = 100;

        private void BreakdownPath() {
            BreakdownPath( breakdownSteps, breakdownGap, breakdownNoise );
        }

        private void BreakdownPath( int breakdownSteps, float breakdownGap, float breakdownNoise ) {
            List<Vector3> path = mapPath.GetControlPoints( false );
            // A grid of (breakdownSteps + 1)² cells over the path's bounds, with the noise value
            // passed through.
            CutterGrid cutter = new CutterGrid( path.GetBounds(), breakdownSteps + 1, breakdownSteps + 1, breakdownNoise );

            List<MShape> cutters = new List<MShape>();
            for ( int x = 0; x < breakdownSteps + 1; x++ ) {
                for ( int y = 0; y < breakdownSteps + 1; y++ ) {
                    // Each cell outline is offset by breakdownGap, and every result is subtracted
                    // from the path shape below.
                    cutters.AddRange( ClipperLibHelpers.Offset( cutter.cells[x, y], breakdownGap, ShapeOffset.eAddType.ClosedPath ) );
                }
            }

            List<MShape> newShapes = ClipperLibHelpers.ClipDifference( ClipperLibHelpers.PathToShape( path ), cutters );
            // Throws instead of replacing the shape when the subtraction leaves nothing.
            if ( newShapes.Count == 0 ) throw new Exception( "Breakdown failed: no shapes produced" );

            mapPath.ReplaceMapShape( "Breakdown_", newShapes );
        }
    }

    [ExecuteInEditMode]
    public class MapPathToolDeform : MapPathToolBase {
        public float deformAmp = 50;
        public float deformDamping = 3;

        private void DeformPath() {
            DeformPath( deformAmp, deformDamping );
        }

        private void DeformPath( float amplitude, float dampingFactorPer100m ) {
            List<Vector3> path = mapPath.GetControlPoints( true );

            if ( path.Count < 2 ) {
                Debug.LogError( "Path must have at least 2 points" );
                return;
            }

            float pathLength = path.GetLength();
            // The reference point is picked at random between 25% and 75% of the path's length.
            Vector3 pathCenter = path.GetPointAlongPathByPercent( UnityEngine.Random.Range( 0.25f, 0.75f ) );
            // The direction is flattened from a point on the unit sphere, so its XZ length varies
            // between 0 and the amplitude.
            Vector3 direction = UnityEngine.Random.onUnitSphere._XZ() * amplitude;

            // The first and last points are skipped, so the path's ends stay fixed.
            for ( int i = 1; i < path.Count - 1; i++ ) {
                // With a damping factor of 3, a point 200 from the reference point gets 1 + 6 = 7,
                // so it moves by one seventh of the direction.
                float damping = 1 + dampingFactorPer100m * Vector3.Distance( pathCenter, path[i] ) / 100;
                path[i] += direction / damping;
            }

            mapPath.SetControlPoints( path, true );
        }
    }

    [ExecuteInEditMode]
    public class MapPathToolRefine : MapPathToolBase {
        public float refineStepLength = 500;
        public float refineLimitDivisor = 5;

        private void RefinePath() {
            RefineBorder( refineStepLength, refineLimitDivisor );
        }

        private void RefineBorder( float lengthPerIteration, float cutLimitDivisor = 5 ) {
            List<Vector3> path = mapPath.GetControlPoints( false );

            Bounds bounds = path.GetBounds();
            float maxCutX = bounds.size.x / cutLimitDivisor;
            float maxCutZ = bounds.size.z / cutLimitDivisor;

            // One cut for each lengthPerIteration of outline. A path 2300 long with a step of 500
            // gets ceil(4.6) = 5 cuts.
            int iterations = Mathf.CeilToInt( path.GetLength() / lengthPerIteration );

            ShapeClip clip = new ShapeClip();
            clip.AddPath( path, ClipperShapeBase.PathType.Subject, isClosed: true );

            for ( int i = 0; i < iterations; i++ ) {
                // Cuts are spaced evenly from 0 up to (n - 1) / n of the length, so none lands
                // exactly at 1.
                float percent = (float)i / iterations;

                Vector3 pointOnPath = path.GetPointAlongPathByPercent( percent );
                // Each side is random between a quarter of and the full limit, which is the bounds
                // size divided by cutLimitDivisor.
                float sizeX = UnityEngine.Random.Range( maxCutX / 4, maxCutX );
                float sizeZ = UnityEngine.Random.Range( maxCutZ / 4, maxCutZ );
                List<Vector3> rectangle = Construct.MakeRectangle( pointOnPath, sizeX, sizeZ, 0 );

                Quaternion rotation = Quaternion.Euler( 0, UnityEngine.Random.Range( 0, 180 ), 0 );

                for ( int j = 0; j < rectangle.Count; j++ ) {
                    // The three transforms rotate the rectangle about its own center around the y
                    // axis.
                    rectangle[j] = Matrix4x4.TRS( -pointOnPath, Quaternion.identity, Vector3.one ).MultiplyPoint3x4( rectangle[j] );
                    rectangle[j] = Matrix4x4.TRS( Vector3.zero, rotation, Vector3.one ).MultiplyPoint3x4( rectangle[j] );
                    rectangle[j] = Matrix4x4.TRS( pointOnPath, Quaternion.identity, Vector3.one ).MultiplyPoint3x4( rectangle[j] );
                }

                clip.AddPath( rectangle, ClipperShapeBase.PathType.Clip, isClosed: true );
            }

            // Subtracts all rectangles from the path at once, and the resulting shapes replace the
            // path's shape.
            clip.Execute( ShapeClip.CutType.Diff );
            List<MShape> res = clip.result_mShapes;
            mapPath.ReplaceMapShape( "Refined_", res );
        }
    }

    [ExecuteInEditMode]
    public class MapPathTools : MapPathToolBase {
    }
}
