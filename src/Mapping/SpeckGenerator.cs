/*
 * Scatters random blob shapes (specks) over a stamp's area and adds them under a folder. Generate
 * requires an IMapStamp component on the same object and takes speckCount interior points from it.
 * It builds a random shape around each point, optionally merges overlapping shapes, and parents
 * the result to the target area, or to this object when no target area is set.
 */
using System;
using System.Collections.Generic;
using meldefen.Mapping.Markup;
using meldefen.Mapping.Markup.Stamp;
using UnityEngine;

namespace meldefen.Mapping
{
    public class SpeckGenerator : BaseSubshapeMaker
    {
        [Header("Parameters")]
        public int speckCount = 10;
        public float speckSize = 50f;
        public float speckDeformation = 15f;
        public bool isClosed = true;
        public bool unify = true;

        protected IMapStamp stamp;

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

            var distribPoints = GenerateDistributionPoints();

            var shapes = GenerateSpecks(distribPoints);

            AddShapesUnderFolder(targetArea == null ? gameObject : targetArea.gameObject,
                shapes, null,
                "_Specks_" + PassGUID);
        }

        protected List<MShape> GetInitialShapes()
        {
            var inBound = stamp.GetBoundary();
            return new List<MShape>() {new MShape(inBound)};
        }

        protected virtual List<Vector3> GenerateDistributionPoints()
        {
            return stamp.GetInnerPoints(speckCount);
        }
        
        protected virtual List<MShape> GenerateSpecks(List<Vector3> distribPoints)
        {
            var shapes = new List<MShape>();
            
            foreach (var point in distribPoints)
            {
                // The speck is sized speckSize on both axes and deformed by speckDeformation on
                // both axes. One RandomShape can yield several shapes, and all of them are kept.
                var randomSpeck = new RandomShape(point,
                    new Vector2(speckSize, speckSize),
                    new Vector2(speckDeformation, speckDeformation), 2
                );
                shapes.AddRange(randomSpeck.shapes);
            }

            if (unify)
            {
                // Unifying merges overlapping specks, so the output can contain fewer shapes than
                // there are points.
                shapes = shapes.UnifyShapes();
            }

            return shapes;
        }
    }
}
