/*
 * An editor probe that keeps itself at y = 0 and, while selected, draws a square of sample points
 * around itself showing the fine and coarse heights from MapHeightQueries. MapHeightUtils holds
 * the helpers used by the height grid. It encodes heights as shorts in hundredths and gathers
 * height providers from the active area aggregator. It also provides the two formulas
 * HDPHeightAdjustJob uses to shape and combine heights.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using meldefen.Mapping.Markup.MapPaths;

namespace meldefen.Mapping.HeightLayout {
    public class MapHeightTester : MonoBehaviour {
        public int length = 5;
        public float step = 5;
        public int fontSize = 11;
        public Transform trackerTr;
        public bool displayHeight;
        public bool displayCoarse;

        /// <summary>
        /// The tracker is only shown in the editor and is hidden once play starts.
        /// </summary>
        private void Start() {
            if ( Application.isPlaying ) {
                trackerTr.gameObject.SetActive( false );
            }
        }

        private void OnDrawGizmosSelected() {
            // Flattens the probe's own y on every gizmo draw, so it always samples from ground
            // level.
            transform.position = transform.position.CopySetY( 0 );
            if ( MapHeightArray.active == null ) return;

            Vector3 ctr = transform.position._XZ();
            MapHeightData mhd = MapHeightArray.active.GetMHD( ctr );
            GizmoText.DrawText( "MHD ID: " + mhd.idFlat, ctr, Color.green / 2, 14, 60 );

            if ( trackerTr != null ) {
                // Snaps the tracker to the height surface on each redraw.
                trackerTr.position = MapHeightQueries.GetAlignedPosition( trackerTr.position, false );
            }

            // Runs from -length to length - 1 on each axis, so the square is lopsided. With length
            // 5 and step 5, x goes from -25 to +20.
            for ( int x = -length; x < length; x++ ) {
                for ( int z = -length; z < length; z++ ) {
                    Vector3 pos = ctr + Vector3.right * x * step + Vector3.forward * z * step;
                    DisplayHeight( pos );
                }
            }
        }

        private void DisplayHeight( Vector3 pos ) {
            float offset = MapHeightQueries.GetHeightAt( pos, false );
            float coarseOffset = MapHeightQueries.GetCoarseHeightAt( pos, false );

            Vector3 textPos = pos + Vector3.up * offset;

            if ( displayHeight ) GizmoText.DrawText( offset.ToString( "0.000" ), textPos, Color.white, fontSize, 40 );
            if ( displayCoarse ) GizmoText.DrawText( "Cr: " + coarseOffset.ToString( "0.000" ), textPos, Color.white * 0.8f, fontSize, 20 );

            Visualizer.primitives( eVisType.Gizmo ).Circle( pos, Color.green / 2, 1 );
            Visualizer.primitives( eVisType.Gizmo ).Point( textPos, Color.green, 1 );
            Visualizer.primitives( eVisType.Gizmo ).Line( pos, textPos, Color.green / 2 );
        }
    }

    public static class MapHeightUtils {
        /// <summary>
        /// Heights are stored with a resolution of 0.01, since a short holds the height times 100.
        /// </summary>
        private const float remapCoeff = 100;

        /// <summary>
        /// Conversion heigth[-327.68...327.67] to int16[-32768...32767]
        /// </summary>
        public static short toShort( float x ) {
            // For example, 1.234 becomes 123.4, which is stored as 123 and read back as 1.23. A
            // height of 400 becomes 40000, which clamps to 32767 and reads back as 327.67.
            x *= remapCoeff;

            if ( x < short.MinValue )
                return short.MinValue;

            if ( x > short.MaxValue )
                return short.MaxValue;

            return (short)Mathf.RoundToInt( x );
        }

        /// <summary>
        /// Conversion int16[-32768...32767] to height[-327.68...327.67]
        /// </summary>
        public static float toFloat( short x ) {
            return x / remapCoeff;
        }

        /// <summary>
        /// Hills come first, then mountains, both as Max, then each water shape outline as Add.
        /// UpdateMHDs applies the providers in this order.
        /// </summary>
        public static List<HeightDataProvider> GetHDPs() {
            List<HeightDataProvider> result = new List<HeightDataProvider>();
            foreach ( HillArea area in AreaDataAggregator.active.hillAreas ) {
                result.AddRange( ProcessHillArea( area, eHeightDataMode.Max ) );
            }

            foreach ( MountainArea area in AreaDataAggregator.active.mountainAreas ) {
                result.AddRange( ProcessHillArea( area, eHeightDataMode.Max ) );
            }

            foreach ( WaterArea area in AreaDataAggregator.active.waterAreas ) {
                result.AddRange( area.GetMShapes().Select( s => new HeightDataProvider( s.boundaryPath, eHeightDataMode.Add, area ) ) );
            }

            return result;
        }

        /// <summary>
        /// Makes one provider per closed path. A HillShapeOverride under the path replaces the
        /// area's slope, height and blend, and noise is set only when that override enables it.
        /// </summary>
        public static List<HeightDataProvider> ProcessHillArea( HeightAreaBase area, eHeightDataMode mode ) {
            List<MapClosedPath> closeds = area.GetMapPaths<MapClosedPath>();
            List<HeightDataProvider> providers = new List<HeightDataProvider>();
            foreach ( MapClosedPath closed in closeds ) {
                HillShapeOverride shapeSettings = closed.GetComponentInChildren<HillShapeOverride>();
                MShape mShape = area.ClosedPathToMShape( closed );

                if ( shapeSettings != null ) {
                    HeightDataProvider prov = new HeightDataProvider( mShape.boundaryPath, mode, shapeSettings.slope, shapeSettings.height, shapeSettings.blend );
                    if ( shapeSettings.hasHeightNoise ) {
                        prov.SetNoiseParameters( shapeSettings.perlinStep, shapeSettings.perlinValue );
                    }
                    providers.Add( prov );
                } else {
                    providers.Add( new HeightDataProvider( mShape.boundaryPath, mode, area ) );
                }
            }
            return providers;
        }

        /// <summary>
        /// Returns 0 when slopeLength is not greater than slopeBlend. Otherwise, since Mathf.Lerp
        /// clamps t, the result rises from 0 to flatLevel over slopeLength - slopeBlend and stays
        /// there beyond it.
        /// </summary>
        public static float HeightAtDistance( float distance, float slopeLength, float slopeBlend, float flatLevel ) {
            float dist = Mathf.Abs( distance );
            float length = slopeLength - slopeBlend;
            if ( length <= 0 ) {
                return 0;
            }
            return Mathf.Lerp( 0, flatLevel, dist / length );
        }

        public static float HeightAtDistance( Vector3 point, float curHeight, float hdpHeight, bool hasNoise, float perlinStep, float perlinVal, eHeightDataMode heightMode ) {
            // perlin offset
            if ( hasNoise ) {
                // This equals perlinVal * (1 - noise): a noise value of 0 adds the full perlinVal,
                // and a value of 1 adds nothing.
                hdpHeight += Mathf.Lerp( perlinVal, 0,
                    Mathf.PerlinNoise( point.x / perlinStep, point.z / perlinStep ) );
            }

            // Any other mode value leaves the current height unchanged.
            switch ( heightMode ) {
                case eHeightDataMode.Max:
                    curHeight = Mathf.Max( curHeight, hdpHeight );
                    break;
                case eHeightDataMode.Min:
                    curHeight = Mathf.Min( curHeight, hdpHeight );
                    break;
                case eHeightDataMode.Add:
                    curHeight += hdpHeight;
                    break;
            }

            return curHeight;
        }
    }
}
