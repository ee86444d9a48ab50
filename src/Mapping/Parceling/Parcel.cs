/*
 * A parcel wraps an MShape, the shape's bounds cached at construction, and a generation count.
 * Splitting subtracts the widened split-line shapes from the parcel's shape with a clipping
 * difference. Each piece left over becomes a new Parcel one generation deeper.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping.Parceling
{
    public class Parcel : IParcel
    {
        protected MShape _shape;
        protected Bounds _bounds;
        protected int _generation;

        public MShape shape
        {
            get { return _shape; }
        }

        public Bounds bounds
        {
            get { return _bounds; }
        }

        public int generation
        {
            get { return _generation; }
        }

        protected Parcel()
        {
        }

        public Parcel(MShape shape)
        {
            _shape = shape;
            // Bounds are read once here. Later changes to the shape do not update them.
            _bounds = shape.bounds;
            _generation = 0;
        }

        /// <summary>
        /// The generation passed in is the parent's, and one is added here. For example, pieces of
        /// a generation-2 parcel become generation 3.
        /// </summary>
        public Parcel(MShape shape, int generation)
        {
            _shape = shape;
            _bounds = shape.bounds;
            _generation = generation + 1;
        }

        public virtual List<IParcel> SplitParcel(SplitLine splitLine)
        {
            return SplitParcel(new List<SplitLine>() {splitLine});
        }

        public virtual List<IParcel> SplitParcel(List<SplitLine> splitLines)
        {
            List<MShape> splitShapes = SplitIntoShapes(this, splitLines);
            return CreateParcelsForShapes(splitShapes);
        }

        protected virtual List<MShape> SplitIntoShapes(IParcel parcel, List<SplitLine> splitLines)
        {
            ShapeClip clipper = new ShapeClip();
            clipper.AddShape(parcel.shape, ClipperShapeBase.PathType.Subject);
            // Every offset shape of every split line is added as a clip polygon, so all cuts are
            // removed in a single Diff.
            splitLines.ForEach(sl => clipper.AddShapes(sl.shape, ClipperShapeBase.PathType.Clip));
            
            // Diff removes each line's strip from the parcel, so the remaining area falls into
            // separate pieces along the cuts.
            clipper.Execute(ShapeClip.CutType.Diff);
            return clipper.result_mShapes;
        }

        protected virtual List<IParcel> CreateParcelsForShapes(List<MShape> splitShapes)
        {
            List<IParcel> resultParcels = new List<IParcel>();
            foreach (MShape splitShape in splitShapes)
            {
                resultParcels.Add(new Parcel(splitShape, generation));
            }

            return resultParcels;
        }
    }
}
