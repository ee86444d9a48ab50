/*
 * Converts an OSM relation into geometry. Member ways with role outer and those with role inner
 * are each merged by a union. The merged inner shapes are then subtracted from the outer shapes
 * and paths with a difference operation.
 */
using System.Xml;

namespace meldefen.Mapping.OSM
{
    public static class OSMRelationParser
    {
        public static bool TryConvertRelationMShapes(XmlNodeList relationContents, OSMRawData rawData, out MPack mPack)
        {
            var outerResult = UnifyWays(relationContents, rawData, "outer");
            var innerResult = UnifyWays(relationContents, rawData, "inner");
            

            ShapeClip shapeClip = new ShapeClip();
            shapeClip.AddShapes(outerResult.shapes, ClipperShapeBase.PathType.Subject);
            shapeClip.AddPaths(outerResult.paths, ClipperShapeBase.PathType.Subject);
            shapeClip.AddShapes(innerResult.shapes, ClipperShapeBase.PathType.Clip);
            shapeClip.Execute(ShapeClip.CutType.Diff);

            mPack = shapeClip.result_mPack;
            // Returns true in every case, so callers read the result from the contents of mPack.
            return true;
        }

        private static MPack UnifyWays(XmlNodeList relationContents, OSMRawData rawData, string role)
        {
            ShapeClip shapeClip = new ShapeClip();
            foreach (XmlNode node in relationContents)
            {
                // Uses only member elements of type way with the requested role. A missing type,
                // role or ref attribute throws, a ref not found in rawData.ways is skipped, and
                // ways whose path is not valid are dropped.
                if (node.Name != "member")
                    continue;
                if (node.Attributes["type"].Value != "way")
                    continue;
                if (node.Attributes["role"].Value != role)
                    continue;
                XmlNode way;
                if (!rawData.ways.TryGetValue(node.Attributes["ref"].Value, out way))
                    continue;
                var mPath = OSMUtilities.MakePathFromWay(way.ChildNodes, rawData.nodes);
                if (mPath.isValid)
                    shapeClip.AddPath(mPath, ClipperShapeBase.PathType.Subject);
            }
            shapeClip.Execute(ShapeClip.CutType.Union);
            return shapeClip.result_mPack;
        }
    }
}
