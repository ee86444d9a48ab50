/*
 * Splits the boundary of an IMapStamp on the same object into parcels and adds the parcel shapes
 * and split lines under a folder. The stamp boundary becomes one initial shape. It is split
 * recursively with splitterWidth and the inspector limits, and the flattened results are then
 * filtered by the two generate flags.
 */
using System;
using System.Collections.Generic;
using meldefen.Mapping.Markup.Stamp;
using UnityEngine;

namespace meldefen.Mapping
{
    public class StampParceler : ParcelingSubshapeMaker
    {

        protected IMapStamp stamp;
        public float splitterWidth = 4f;
        public bool generateShapes = true;
        public bool generatePaths = true;

        public AreaBase targetArea;

        public override void Generate()
        {
            // A new random pass ID on every run names the output folder, so repeated runs create
            // separate folders.
            this.PassGUID = WPUtils.GetRandomID();
            this.stamp = GetComponent<IMapStamp>();
            if (stamp == null)
            {
                throw new Exception("No stamp preset on object");
            }

            var initialShapes = GetInitialShapes();
            var limits = GetParcelerLimits();
            var parcelers = GenerateParcelers(initialShapes, limits, splitterWidth);

            ParseFinalParcels(parcelers, out var sparcels, out var lparcels);
            // Parcels are always computed. The flags only empty the corresponding list before
            // output.
            if (!generatePaths)
                lparcels.Clear();
            if (!generateShapes)
                sparcels.Clear();
            AddShapesUnderFolder(targetArea == null ? gameObject : targetArea.gameObject,
                sparcels, lparcels,
                "_StampShapes_" + PassGUID);
        }


        /// <summary>
        /// The whole stamp boundary is wrapped as a single shape with no holes.
        /// </summary>
        protected List<MShape> GetInitialShapes()
        {
            var inBound = stamp.GetBoundary();
            return new List<MShape>() {new MShape(inBound)};
        }
    }
}
