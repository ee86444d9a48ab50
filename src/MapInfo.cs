/*
 * Holds the map's full and playable sizes and provides static helpers built on them. OnValidate,
 * which OnEnable also calls, clamps the serialized sizes to at least 1 and copies them into static
 * properties, so static code reads the values of whichever instance validated last. It then calls
 * Recache to rebuild the play and full Bounds, and RecacheSceneSingletons to clear every live
 * ISingleton in sceneSingletonRefs. The helpers give random points, normalized UVs, on-map tests,
 * origin-centered rectangle paths and the clipping of shapes to those rectangles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

using Sirenix.OdinInspector;

namespace meldefen
{
    [RequireComponent(typeof(MapInfoTools))]
    public class MapInfo : MonoBehaviour
    {
        /// <summary>
        /// Weak references let registered singletons be garbage collected. Collected targets are
        /// null and are skipped when the set is read.
        /// </summary>
        public static readonly HashSet<WeakReference> sceneSingletonRefs = new HashSet<WeakReference>();

        #region Static Accessors

        private static SceneSingletonAccessor<MapInfo> ia = new SceneSingletonAccessor<MapInfo>();
        public static MapInfo active => MapInfo.ia.instance;

        public static int playWidth { get; protected set; }
        public static int playLength { get; protected set; }
        public static int playMajor { get; protected set; }

        public static int width { get; protected set; }
        public static int length { get; protected set; }
        public static int major => Mathf.Max(width, length);

        public string mapName => SceneManager.GetActiveScene().name;

        public static float GetTotalArea()
        {
            float area = width * length;
            return area;
        }

        public static Vector3 GetRandomPlayPoint(bool alignToTerrain = true)
        {
            // Extents are halves of integer sizes, so odd sizes lose half a unit. The width
            // extent is passed as x and the length extent as z.
            return RandomPoint(playWidth / 2, playLength / 2, alignToTerrain);
        }

        public static Vector3 GetRandomPoint(bool alignToTerrain = true)
        {
            return RandomPoint(width / 2, length / 2, alignToTerrain);
        }

        static Vector3 RandomPoint(float xExt, float zExt, bool alignToTerrain = true)
        {
            Vector3 rPoint = Vector3.zero.Randomize(xExt, zExt);
            float height = alignToTerrain ? MapHeightQueries.GetHeightAt(rPoint) : 0;
            rPoint = new Vector3(rPoint.x, height, rPoint.z);
            return rPoint;
        }

        [SerializeField] int _playWidth = 3000;
        [SerializeField] int _playLength = 3000;
        [SerializeField] int _width = 7000;
        [SerializeField] int _length = 7000;

        /// <summary>
        /// These use integer division, so an odd size such as 7001 gives 3500.
        /// </summary>
        public static float xPlayOffset => playWidth / 2;
        public static float zPlayOffset => playLength / 2;

        public static float xOffset => width / 2;
        public static float zOffset => length / 2;

        #endregion
        public Bounds playBounds;
        public Bounds Bounds;
        public bool drawKmGrid = true;
        public bool drawHmGrid;

        void OnEnable()
        {
            OnValidate();
        }

        void OnValidate()
        {
            _width = Mathf.Max(1, _width);
            _length = Mathf.Max(1, _length);
            width = _width;
            length = _length;

            _playWidth = Mathf.Max(1, _playWidth);
            _playLength = Mathf.Max(1, _playLength);
            playWidth = _playWidth;
            playLength = _playLength;

            playMajor = Mathf.Max(playWidth, playLength);
            Recache();
            RecacheSceneSingletons();
        }

        public void Recache()
        {
            ia.Recache();
            var pbounds = Math3d.Queries.GetBounds(GetPlayPath());
            // The results are written onto active, which the accessor resolves after its own
            // recache, not necessarily onto this instance. Height is fixed at 250 and only the xz
            // footprint comes from the rectangle.
            active.playBounds = new Bounds(pbounds.center, new Vector3(pbounds.size.x, 250, pbounds.size.z));
            var bounds = Math3d.Queries.GetBounds(GetPath());
            active.Bounds = new Bounds(bounds.center, new Vector3(bounds.size.x, 250, bounds.size.z));
        }

        public static void RecacheSceneSingletons()
        {
            // OfType drops null targets and objects that are not ISingleton. ToList takes a
            // snapshot first, so the set is not being enumerated while Clear runs.
            foreach (var singleton in sceneSingletonRefs.Select(w => w.Target).OfType<ISingleton>().ToList())
            {
                singleton.Clear();
            }
        }

        #region Methods

        public static Vector2 GetNormalizedUVAtPoint(Vector3 point, bool playable = false)
        {
            Bounds bounds = playable ? GetPlayBounds(): GetBounds();
            // The bounds are taken to be centered on the origin. With size 7000, x = -3500 gives u
            // = 0, x = 0 gives 0.5 and x = 3500 gives 1. Points off the map fall outside 0 to 1.
            var u = (bounds.extents.x + point.x) / bounds.size.x;
            var v = (bounds.extents.z + point.z) / bounds.size.z;
            return new Vector2(u,v);
        }

        public static bool IsPointOnMap(Vector3 point)
        {
            // The edges count as on the map, and the test always uses the full map, not the play
            // area.
            return Mathf.Abs(point.x) <= xOffset && Mathf.Abs(point.z) <= zOffset;
        }

        public static Bounds GetPlayBounds()
        {
            return active.playBounds;
        }

        public static Bounds GetBounds()
        {
            return active.Bounds;
        }

        public static List<Vector3> GetPlayPath()
        {
            var path = Math3d.Construct.MakeRectangle(Vector3.zero, playWidth, playLength);
            // The rectangle is closed by Loop before it is returned.
            PathExtensions.Loop(path);
            return path;
        }

        public static List<Vector3> GetPath()
        {
            var path = Math3d.Construct.MakeRectangle(Vector3.zero, width, length);
            PathExtensions.Loop(path);
            return path;
        }

        public static MShape GetAShape() => new MShape(GetPath());
        public static MShape GetPlayAShape() => new MShape(GetPlayPath());
        
        public static List<MShape> ClipShapeByBounds(MShape shape)
        {
            ShapeClip tempShape = new ShapeClip();
            tempShape.AddShape(shape);
            tempShape.AddPath(GetPath(), ClipperShapeBase.PathType.Clip);
            // The result is the part of the shape that lies inside the full map rectangle. It can
            // hold several pieces, or none.
            tempShape.Execute(ShapeClip.CutType.Intersect);
            return tempShape.result_mShapes;
        }

        public static List<MShape> ClipShapeByBounds(List<MShape> shape)
        {
            ShapeClip tempShape = new ShapeClip();
            tempShape.AddShapes(shape);
            tempShape.AddPath(GetPath(), ClipperShapeBase.PathType.Clip);
            tempShape.Execute(ShapeClip.CutType.Intersect);
            return tempShape.result_mShapes;
        }

        public static List<MShape> ClipShapeByPlayBounds(MShape shape)
        {
            ShapeClip tempShape = new ShapeClip();
            tempShape.AddShape(shape, ClipperShapeBase.PathType.Subject);
            tempShape.AddPath(GetPlayPath(), ClipperShapeBase.PathType.Clip);
            tempShape.Execute(ShapeClip.CutType.Intersect);
            return tempShape.result_mShapes;
        }

        public static List<MShape> ClipShapeByPlayBounds(List<MShape> shape)
        {
            ShapeClip tempShape = new ShapeClip();
            tempShape.AddShapes(shape, ClipperShapeBase.PathType.Subject);
            tempShape.AddPath(GetPlayPath(), ClipperShapeBase.PathType.Clip);
            tempShape.Execute(ShapeClip.CutType.Intersect);
            return tempShape.result_mShapes;
        }

        void OnDrawGizmos()
        {
            var navBounds = GetBounds();
            // Both outlines are raised 25 units, likely so they draw above the ground.
            navBounds = navBounds.CopySetCenter(navBounds.center + Vector3.up * 25);
            var pBounds = GetPlayBounds();
            pBounds = pBounds.CopySetCenter(pBounds.center + Vector3.up * 25);
            Visualizer.basics(eVisType.Gizmo).BoundsXZ(navBounds, Color.red);
            Visualizer.basics(eVisType.Gizmo).BoundsXZ(pBounds, Color.red*.75f);

            if (drawKmGrid)
            {
                // The optional node grids have 1000-unit and 100-unit spacing, drawn as flattened
                // points with matching sizes.
                var grid = new RegularGrid(GetBounds(),1000f,1000f);
                var nodes = grid.GetNodesFlat();
                var color = Color.white*.25f;
                for (int ii = 0; ii< nodes.Count; ii++)
                {
                    Visualizer.primitives(eVisType.Gizmo).Point(nodes[ii]._XZ(),color, 500);
                }
            }
            if (drawHmGrid)
            {
                var grid = new RegularGrid(GetBounds(), 100f, 100f);
                var nodes = grid.GetNodesFlat();
                var color = Color.white * .12f;
                for (int ii = 0; ii < nodes.Count; ii++)
                {
                    Visualizer.primitives(eVisType.Gizmo).Point(nodes[ii]._XZ(), color,100);
                }
            }
        }
        #endregion
    }
}
