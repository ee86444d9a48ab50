/*
 * A Unity component that creates closed and open map paths as children of its own transform, and
 * later gathers every such child back into MShape polygons. Creation goes through MapPathMaker,
 * which takes a simplification and an interpolation setting. Collection uses
 * GetComponentsInChildren, so any MapClosedPath or MapOpenPath under the holder counts, at any
 * depth. Open paths become area shapes by being offset with ShapeOffset by the request's width.
 * Closed paths become shapes with their holes copied in. An optional process function receives the
 * combined list last and can replace it.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Mapping.Markup.MapPaths;
using UnityEngine;

namespace meldefen.Mapping.Markup
{
    public class MapPathHolder : MonoBehaviour, IMapPathHolder
    {
        public Color areaColor;

        /// <summary>
        /// Unity calls Reset when the component is first added or reset in the editor, so new
        /// holders start with a white area color.
        /// </summary>
        protected virtual void Reset()
        {
            areaColor = Color.white;
        }

        /// <summary>
        /// The three-argument GetMShapes uses this value as the open path offset. Subclasses can
        /// widen it; returning 0 or less makes GetMShapes skip open paths.
        /// </summary>
        public virtual float GetOpenPathWidth()
        {
            return 1;
        }

        public MapClosedPath AddClosedPath()
        {
            // The default square's side is one tenth of the map length. For example, a length of
            // 500 gives a 50 by 50 rectangle built at Vector3.zero.
            float rdmRectW = MapInfo.length / 10;
            List<Vector3> rectPositions = Math3d.Construct.MakeRectangle(Vector3.zero, rdmRectW, rdmRectW);

            // Uses simplification 5 with no interpolation, and parents the new path under this
            // transform through the last argument.
            new MapPathMaker(5, eInterpolation.None).TryMakePath(rectPositions, out MapClosedPath path, transform);

            return path;
        }

        public virtual MapClosedPath AddClosedPath(MShape mShape, float simplification = 5, eInterpolation interpolation = eInterpolation.None)
        {
            new MapPathMaker(simplification, interpolation).TryParseShape(mShape, out MapClosedPath path, transform);
            return path;
        }

        public MapOpenPath AddOpenPath()
        {
            float rdmRectW = MapInfo.length / 10;
            List<Vector3> rectPositions = Math3d.Construct.MakeRectangle(Vector3.zero, rdmRectW, rdmRectW);

            // The default open path reuses the square's corner points as a polyline.
            return AddOpenPath(new MPath(rectPositions));
        }

        public virtual MapOpenPath AddOpenPath(MPath path, float simplification = 5, eInterpolation interpolation = eInterpolation.None)
        {
            new MapPathMaker(simplification, interpolation).TryMakeOpenPath(path, out MapOpenPath openPath, transform);
            return openPath;
        }

        public List<T> GetMapPaths<T>() where T : MapPathBase
        {
            // Unity's parameterless GetComponentsInChildren searches this GameObject and its
            // active descendants, so paths on inactive children are not returned.
            return GetComponentsInChildren<T>().ToList();
        }

        public List<MPath> GetOpenPaths()
        {
            List<MPath> result = new List<MPath>();

            foreach (MapOpenPath openPath in GetMapPaths<MapOpenPath>())
            {
                result.Add(openPath.GetActualPath());
            }

            return result;
        }

        public virtual List<MShape> GetMShapes(MapPathProcessFunc mapShapeProcessFunc = null, bool allowOpen = true, bool allowClosed = true)
        {
            return GetMShapes(mapShapeProcessFunc, new MapPathRequestSettings(GetOpenPathWidth(), allowOpen, allowClosed));
        }

        public virtual List<MShape> GetMShapes(MapPathProcessFunc procFunc, MapPathRequestSettings settings)
        {
            List<MShape> shapes = new List<MShape>();

            // With an offset of 0 or less, open paths are left out even when allowOpen is true.
            // Open shapes come before closed shapes in the list.
            if (settings.allowOpen && settings.openPathOffset > 0)
            {
                List<MShape> openPathShapes = OpenPathsToMShapes(settings);
                shapes.AddRange(openPathShapes);
            }

            if (settings.allowClosed)
            {
                List<MShape> closedShapes = ClosedPathsToMShapes(settings);
                shapes.AddRange(closedShapes);
            }

            if (procFunc != null)
            {
                // The function's result replaces the collected list rather than adding to it.
                return procFunc(shapes, settings.usePlayBounds);
            }

            return shapes;
        }

        public MShape ClosedPathToMShape(MapClosedPath closedPath)
        {
            // The outer boundary comes from the closed path itself, and each hole path's actual
            // points become one entry in holes.
            MShape mShape = new MShape(closedPath.GetActualPath());
            closedPath.GetHoles().ForEach(h => mShape.holes.Add(h.GetActualPath()));
            return mShape;
        }

        protected List<MShape> ClosedPathsToMShapes(MapPathRequestSettings settings)
        {
            return GetMapPaths<MapClosedPath>().Select(p => ClosedPathToMShape(p)).ToList();
        }

        public List<MShape> OpenPathsToMShapes(List<MapOpenPath> mapOpenPaths, MapPathRequestSettings settings)
        {
            // Every path is added to one offset operation, and Execute runs once. result_mShapes
            // is only read after Execute.
            ShapeOffset shapeOffset = new ShapeOffset(settings.openPathOffset);
            foreach (MapOpenPath mapOpenPath in mapOpenPaths)
            {
                shapeOffset.AddPath(mapOpenPath.GetActualPath(), ShapeOffset.eAddType.OpenPath);
            }

            shapeOffset.Execute();

            return shapeOffset.result_mShapes;
        }

        protected List<MShape> OpenPathsToMShapes(MapPathRequestSettings settings)
        {
            return OpenPathsToMShapes(GetMapPaths<MapOpenPath>(), settings);
        }
    }
}
