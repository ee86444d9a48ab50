/*
 * Turns traced paths into map path objects under a new holder with OpenPaths and ClosedPaths child
 * folders, which are created in every mode. The open part keeps valid unclosed paths. The closed
 * part widens valid paths by segmentsWidth into cutting shapes and subtracts them from the trace
 * boundary; the leftover pieces become closed paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Clipper2Lib;
using meldefen.Math3d;
using meldefen.Mapping.Markup.MapPaths;

namespace meldefen.Mapping.Markup.TensorShapes
{
    public class StreamlineTraceConverter
    {
        private StreamlineTraceData data;
        private Transform folder;
        /// <summary>
        /// Closed paths with a smaller area are not used as cutters; open paths are used whatever
        /// their area.
        /// </summary>
        const float minArea = 1f;

        public StreamlineTraceConverter(StreamlineTraceData data, Transform folder)
        {
            this.data = data;
            this.folder = folder;
        }

        public MapPathHolder MakeMapPaths(List<MPath> mPaths, float segmentsWidth, eConversionMode mode = eConversionMode.All)
        {
            // The width must be positive whenever closed output is built; OnlyOpen accepts any
            // width.
            if (segmentsWidth <= 0 && mode != eConversionMode.OnlyOpen)
                throw new UnityException("Trace Conversion Exception: segWidth must be > 0 for closed-shape cutting");

            MapPathHolder holder = MapPathHolderExtensions.MakeHolder(folder);

            // Open paths folder
            Transform openPathsFolder = new GameObject("OpenPaths").transform;
            openPathsFolder.transform.SetParent(holder.transform);

            // Closed paths folder
            Transform closedPathsFolder = new GameObject("ClosedPaths").transform;
            closedPathsFolder.transform.SetParent(holder.transform);


            if (IsOpenAllowed(mode))
            {
                List<MPath> actualOpenPaths = GetOpenPaths(mPaths);

                // Generate open paths
                MapPathMaker pathMaker = new MapPathMaker(5f, eInterpolation.None);
                MPack pack = new MPack(null, actualOpenPaths);
                // Both output lists are discarded; callers reach the made objects only as children
                // of the holder.
                pathMaker.ParsePack(pack, out List<MapClosedPath> _, out List<MapOpenPath> _, openPathsFolder.transform);
            }

            if (IsClosedAllowed(mode))
            {
                // Uses data.boundary, so the data given to the constructor must hold the boundary
                // the paths were traced in.
                List<MPath> actualClosedPaths = GetClosedPaths(data.boundary, mPaths, segmentsWidth);

                // Generate closed paths
                MapPathMaker pathMaker = new MapPathMaker(5f, eInterpolation.None);
                MPack pack = new MPack(null, actualClosedPaths);
                pathMaker.ParsePack(pack, out List<MapClosedPath> _, out List<MapOpenPath> _, closedPathsFolder.transform);
            }

            return holder;
        }

        public static List<MPath> GetOpenPaths(List<MPath> paths)
        {
            return paths.Where((p) => p.isValid && !p.isClosed).ToList();
        }

        public static List<MPath> GetClosedPaths(MShape boundary, List<MPath> cutPaths, float segmentsWidth)
        {
            // A closed path with area 0.5 is skipped, while an open path of any size stays; the
            // filter is run by the foreach in MakeCuttingShapes.
            IEnumerable<MPath>  actualCutPaths = cutPaths.Where((p) => p.isValid && (!p.isClosed || Queries.GetSurfaceArea(p.points) >= minArea));
            ShapeClip substractor = new ShapeClip();

            // The boundary is the only subject, so the difference never reaches outside it.
            substractor.AddShape(boundary, ClipperShapeBase.PathType.Subject);
            foreach (MShape cutShape in MakeCuttingShapes(actualCutPaths, segmentsWidth))
                substractor.AddShape(cutShape, ClipperShapeBase.PathType.Clip);

            substractor.Execute(ShapeClip.CutType.Diff);

            return substractor.results_ClosedPaths;
        }

        static List<MShape> MakeCuttingShapes(IEnumerable<MPath> paths, float segmentsWidth)
        {
            ShapeOffset offsetter = new ShapeOffset(segmentsWidth);

            // Create cutting shapes
            foreach (MPath path in paths)
            {
                offsetter.AddPath(path, ShapeOffset.eAddType.ClosedPath);
            }
            offsetter.Execute(); // get cut shapes

            return offsetter.result_mShapes;
        }

        private bool IsOpenAllowed(eConversionMode mode) => mode == eConversionMode.All || mode == eConversionMode.OnlyOpen;

        private bool IsClosedAllowed(eConversionMode mode) => mode == eConversionMode.All || mode == eConversionMode.OnlyClosed;

        /// <summary>
        /// OnlyOpen skips the closed build and its width check, OnlyClosed skips open paths, and
        /// All builds both.
        /// </summary>
        public enum eConversionMode { OnlyOpen, OnlyClosed, All }
    }
}
