/*
 * Turns scene NavShapes and road areas into four tagged polygon lists (open, impassable, no-land,
 * difficult) that a subclass bakes into a nav mesh. GetNavInputs must run first, because it fills
 * the navShapes and roadShapes fields that every shape method reads. Each category subtracts the
 * categories that take precedence over it. Roads win over all of them, then impassable, then
 * no-land, then difficult, and open is the play area minus the rest.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Mapping;

namespace meldefen.Regiments.Navigation
{
    public abstract class NavMeshGeneratorBase
    {
        /// <summary>
        /// GetNonOpenShapes inflates urban and forest by impassableInflation, while GetDiffShapes
        /// uses diffInflation. Both are 20, so the open and difficult edges meet. If one changes
        /// alone, gaps or overlaps appear between them.
        /// </summary>
        public const float impassableInflation = 20f;
        public const float diffInflation = 20f;

        /// <summary>
        /// One tagged group of polygons. The tag is the nav area ID, and the hint is only a label.
        /// </summary>
        protected class NavInput
        {
            public List<MShape> shapes;
            public int tag;
            public string hint;

            public NavInput(List<MShape> shape, int area, string hint = "")
            {
                this.shapes = shape;
                this.tag = area;
                this.hint = hint;
            }
        }

        protected AreaDataAggregator ada => AreaDataAggregator.active;

        /// <summary>
        /// Both fields stay null until GetNavInputs refreshes them from the scene and the
        /// aggregator.
        /// </summary>
        private List<MShape> roadShapes;
        private List<NavShapes> navShapes;

        protected virtual List<NavInput> GetNavInputs()
        {
            List<NavInput> ret = new List<NavInput>();

            // The aggregator data is refreshed before roads are read from it.
            ada.UpdateData();

            // nav shapes
            navShapes = NavShapes.FindObjectsOfType<NavShapes>().ToList();

            float roadClipN = 10;

            roadShapes = ada.GetAllShapes(ada.roadAreas, ada.ClipToMap, new MapPathRequestSettings(roadClipN));

            ret.Add(new NavInput(GetOpenShapes(), NavTypeToTag(eNavType.Open), "Open"));
            ret.Add(new NavInput(GetImpassableShapes(), NavTypeToTag(eNavType.Impassable), "Impass"));
            ret.Add(new NavInput(GetNoLandShapes(), NavTypeToTag(eNavType.NoLand), "NoLand"));
            // Difficult shapes are tagged through eNavType.Forest, which maps to the same tag as
            // Urban.
            ret.Add(new NavInput(GetDiffShapes(), NavTypeToTag(eNavType.Forest), "Difficult"));
            return ret;
        }

        public static int NavTypeToTag(eNavType navType)
        {
            // Forest and Urban share the difficult tag. Any enum value without a case throws.
            switch (navType)
            {
                case eNavType.Open: return NavMeshConsts.NAVTAG_TERRAIN_OPEN;
                case eNavType.NoLand: return NavMeshConsts.NAVTAG_TERRAIN_NOLAND;
                case eNavType.Forest: return NavMeshConsts.NAVTAG_TERRAIN_DIFFICULT;
                case eNavType.Urban: return NavMeshConsts.NAVTAG_TERRAIN_DIFFICULT;

                case eNavType.Impassable: return NavMeshConsts.NAVTAG_TERRAIN_IMPASSABLE;
                default: throw new UnityEngine.UnityException("NavType undefined");
            }
        }

        /// <summary>
        /// Combine all open areas, remove otherwise marked sections.
        /// </summary>
        /// <returns></returns>
        protected virtual List<MShape> GetOpenShapes()
        {
            // The play area is the subject and all blocked shapes are clips, so the difference
            // leaves the open ground.
            ShapeClip clip = new ShapeClip();
            clip.AddShape(MapInfo.GetPlayAShape());
            clip.AddShapes(GetNonOpenShapes(), ClipperShapeBase.PathType.Clip);
            clip.Execute(ShapeClip.CutType.Diff);

            return clip.result_mShapes;
        }

        /// <summary>
        /// The union of every inflated non-open category with the roads carved out, so roads
        /// through forest or impassable ground count as open.
        /// </summary>
        protected virtual List<MShape> GetNonOpenShapes()
        {
            ShapeClip blocksClip = new ShapeClip();

            blocksClip.AddShapes(GetNavShapes(eNavType.Impassable, impassableInflation));
            blocksClip.AddShapes(GetNavShapes(eNavType.NoLand, impassableInflation));

            blocksClip.AddShapes(GetNavShapes(eNavType.Urban, impassableInflation));
            blocksClip.AddShapes(GetNavShapes(eNavType.Forest, impassableInflation));

            blocksClip.AddShapes(roadShapes, ClipperShapeBase.PathType.Clip);

            blocksClip.Execute(ShapeClip.CutType.Diff);

            return blocksClip.result_mShapes;
        }

        protected virtual List<MShape> GetDiffShapes()
        {
            // Urban and forest, minus roads, impassable and no-land, so difficult ground never
            // overlaps a higher-precedence category.
            ShapeClip diffClip = new ShapeClip();

            diffClip.AddShapes(GetNavShapes(eNavType.Urban, diffInflation));
            diffClip.AddShapes(GetNavShapes(eNavType.Forest, diffInflation));
            diffClip.AddShapes(roadShapes, ClipperShapeBase.PathType.Clip);
            diffClip.AddShapes(GetNavShapes(eNavType.Impassable, impassableInflation), ClipperShapeBase.PathType.Clip);
            diffClip.AddShapes(GetNavShapes(eNavType.NoLand, impassableInflation), ClipperShapeBase.PathType.Clip);

            diffClip.Execute(ShapeClip.CutType.Diff);

            return diffClip.result_mShapes;
        }

        protected virtual List<MShape> GetNoLandShapes()
        {
            // Impassable is subtracted here, so where the two overlap the ground is impassable
            // rather than no-land.
            ShapeClip noLandClip = new ShapeClip();

            noLandClip.AddShapes(GetNavShapes(eNavType.NoLand, impassableInflation));
            noLandClip.AddShapes(GetNavShapes(eNavType.Impassable, impassableInflation), ClipperShapeBase.PathType.Clip);
            noLandClip.AddShapes(roadShapes, ClipperShapeBase.PathType.Clip);

            noLandClip.Execute(ShapeClip.CutType.Diff);

            return noLandClip.result_mShapes;
        }

        protected virtual List<MShape> GetImpassableShapes()
        {
            ShapeClip impassableClip = new ShapeClip();
            impassableClip.AddShapes(GetNavShapes(eNavType.Impassable, impassableInflation));
            // Roads are cut out, so they cross impassable ground as gaps.
            impassableClip.AddShapes(roadShapes, ClipperShapeBase.PathType.Clip);
            impassableClip.Execute(ShapeClip.CutType.Diff);
            return impassableClip.result_mShapes;
        }

        /// <summary>
        /// Collects the polygons of every NavShapes object of the given type, merges overlaps by
        /// union, and trims the result to the play area. A non-zero offset is applied after
        /// trimming, so the offset result is not clipped again here.
        /// </summary>
        protected virtual List<MShape> GetNavShapes(eNavType navType, float offset = 0)
        {
            List<List<MShape>> matches = navShapes
                .FindAll(ns => ns.navType == navType)
                .Select(ns => ns.mShapes).ToList();

            List<MShape> ret = matches.ToFlatList();

            // With no matches, an empty list is returned without running the clipper.
            if (ret.Count == 0)
                return new List<MShape>();

            ShapeClip clip = new ShapeClip();

            clip.AddShapes(ret);
            clip.Execute(ShapeClip.CutType.Union);
            clip.AddShape(MapInfo.GetPlayAShape(), ClipperShapeBase.PathType.Clip);
            clip.Execute(ShapeClip.CutType.Intersect);

            List<MShape> shapes = clip.result_mShapes;

            if (offset != 0)
            {
                ShapeOffset inf = new ShapeOffset(offset);
                inf.AddShapes(shapes);
                inf.Execute();

                shapes = inf.result_mShapes;
            }

            return shapes;
        }
    }
}
