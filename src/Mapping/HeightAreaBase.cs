/*
 * Builds the ground outlines of a raised area: a top outline and a sloped ring around it, taken
 * from the area's closed and open map paths. GetShapeRecords turns each path into shapes with
 * their own height, slope and blend, taken from a HillShapeOverride under the path when one is
 * present and from the area defaults otherwise. GetOuterShapes offsets the area's plain shapes,
 * GetInnerShapes insets each record by its own slope and blend, and GetSlope subtracts the inner
 * shapes from the outer ones to leave the ring. Subclasses supply the defaults and may turn on
 * height noise.
 */
using meldefen.Mapping.Markup.MapPaths;
using meldefen.Regiments;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping {
    public abstract class HeightAreaBase : AreaBase {
        //slope var
        public abstract float defaultHeight { get; }
        public abstract float defaultSlope { get; }
        public abstract float slopeBlend { get; }
        /// <summary>
        /// Width of the slope plus a blend band on each side; a slope of 75 and a blend of 10 give
        /// 95.
        /// </summary>
        protected float totalSlope { get { return defaultSlope + slopeBlend * 2; } }
        public virtual bool hasHeightNoise { get { return false; } }

        public virtual void GetHeightNoiseParams(out float perlinValue, out float perlinStep) {
            perlinStep = 0;
            perlinValue = 0f;
        }

        /* access */
        public List<MShape> GetSlopeShapes() {
            // Widens the ring by the blend at both edges: the outer offset of -blend becomes a
            // ShapeOffset of +blend, and the inner extra offset of +blend adds to each record's
            // inset.
            return GetSlope(-slopeBlend, -slopeBlend);
        }

        /// <summary>
        /// Pushes the outer edge out by offsetValue and leaves the inner edge as is, which gives a
        /// wider ring.
        /// </summary>
        public List<MShape> GetADACutSlopeShapes(float offsetValue) {
            return GetSlope(-offsetValue, 0);
        }

        public List<MShape> GetOuterShapes(float extraOffset = 0) {
            return OffsetShapes(GetMShapes(), extraOffset);
        }

        /// <summary>
        /// Insets each record by its own slope plus blend plus extraOffset, then moves it back out
        /// by half the blend when the blend is positive; with slope 75 and blend 10 that is a
        /// ShapeOffset of -85 followed by +5. Each result is clipped to the map, and then all of
        /// them are merged into one set of shapes.
        /// </summary>
        public List<MShape> GetInnerShapes(float extraOffset = 0) {
            List<ShapeRecord> srs = GetShapeRecords();
            List<MShape> res = new List<MShape>();
            srs.ForEach(sr => {
                List<MShape> shapes = OffsetShapes(sr.mShape.AsList(), sr.slope + sr.blend + extraOffset);
                if (sr.blend > 0) shapes = OffsetShapes(shapes, -sr.blend / 2);
                shapes = AreaDataAggregator.active.ClipToMap(shapes, false);
                res.AddRange(shapes);
            });
            return ClipperLibHelpers.UnifyShapes(res);
        }

        public List<MShape> GetSlope(float outerOffset, float innerOffset) {
            List<MShape> outer = GetOuterShapes(outerOffset);
            // Negated because GetInnerShapes adds its argument to the inset, so a positive
            // innerOffset makes the top larger and the ring narrower.
            List<MShape> inner = GetInnerShapes(-innerOffset);
            ShapeClip sc = new ShapeClip();
            sc.AddShapes(outer, ClipperShapeBase.PathType.Subject);
            sc.AddShapes(inner, ClipperShapeBase.PathType.Clip);
            sc.Execute(ShapeClip.CutType.Diff);
            return sc.result_mShapes;
        }

        public List<MShape> GetSlope() {
            return GetSlope(0, 0);
        }

        /* AreaBase */
        public override float GetOpenPathWidth() {
            return totalSlope;
        }

        /* private */
        protected List<ShapeRecord> GetShapeRecords() {
            List<MapClosedPath> cpaths = GetMapPaths<MapClosedPath>();
            List<ShapeRecord> shapeRecords = new List<ShapeRecord>();
            foreach(MapClosedPath cpath in cpaths) {
                HillShapeOverride hillShapeOverride = cpath.GetComponentInChildren<HillShapeOverride>();
                MShape shape = ClosedPathToMShape(cpath);
                if (hillShapeOverride != null)
                    shapeRecords.Add(new ShapeRecord(shape, hillShapeOverride));
                else
                    shapeRecords.Add(new ShapeRecord(shape, this.defaultHeight, this.defaultSlope, this.slopeBlend));
            }

            List<MapOpenPath> opaths = GetMapPaths<MapOpenPath>();
            foreach(MapOpenPath opath in opaths) {
                HillShapeOverride hso = opath.GetComponentInChildren<HillShapeOverride>();
                // Each open path is offset into closed shapes by the total slope, using the
                // override's value when there is one; a single path can yield several shapes, and
                // each gets its own record.
                ClipperLibHelpers.Offset(opath.GetActualPath(true), hso != null ? hso.totalSlope : this.totalSlope, ShapeOffset.eAddType.ClosedPath).ForEach(s => {
                    if (hso != null)
                        shapeRecords.Add(new ShapeRecord(s, hso));
                    else
                        shapeRecords.Add(new ShapeRecord(s, defaultHeight, defaultSlope, slopeBlend));
                });
            }

            return shapeRecords;
        }

        protected List<MShape> OffsetShapes(List<MShape> mShapes, float slope) {
            ShapeOffset so = new ShapeOffset(-slope);
            so.AddShapes(mShapes);
            so.Execute();
            return so.result_mShapes;
        }

        protected class ShapeRecord {
            public MShape mShape;
            public float slope;
            public float blend;
            public float height;

            public ShapeRecord(MShape mShape, HillShapeOverride hsp) : this(mShape, hsp.height, hsp.slope, hsp.blend) { }

            public ShapeRecord(MShape mShape, float height, float slope, float blend) {
                this.mShape = mShape ?? throw new System.ArgumentNullException("mShape");
                this.height = height;
                this.slope = slope;
                this.blend = blend;
            }
        }
    }
}
