/*
 * Creates MapPathHolder game objects named with a random ID and, when a parent is given, placed
 * under it. The first overload also fills the holder with map paths that a MapPathMaker (5f,
 * eInterpolation.None) builds from the given shapes and paths.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping.Markup
{
    public static class MapPathHolderExtensions
    {
        public static MapPathHolder MakeHolder(List<MShape> mShapes = null, List<MPath> paths = null, Transform parentTr = null)
        {
            MapPathHolder holder = MakeHolder(parentTr);

            MapPaths.MapPathMaker maker = new MapPaths.MapPathMaker(5f, MapPaths.eInterpolation.None);
            MPack pack = new MPack(mShapes, paths);
            maker.ParsePack(pack, holder.transform);

            return holder;
        }

        public static MapPathHolder MakeHolder(Transform parentTr = null)
        {
            string uid = WPUtils.GetRandomID("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ");

            GameObject go = new GameObject("MapPathHolder_" + uid);
            // A null parent leaves the new object at the scene root.
            if (parentTr != null) go.transform.SetParent(parentTr);

            return go.AddComponent<MapPathHolder>();
        }
    } 
}
