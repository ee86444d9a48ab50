/*
 * A map point with two extra flags, ignoresConnectionForAllegiance and treatAsUncappable. Its own
 * MakeMapPoint mirrors GPMapPoint's but adds a NodeMapPoint component and uses a NodePoint_ name.
 */
using System;
using UnityEngine;

namespace meldefen.Mapping.GPPoints
{
    [Serializable]
    [ExecuteInEditMode()]
    public class NodeMapPoint : GPMapPoint
    {
        public bool ignoresConnectionForAllegiance;
        public bool treatAsUncappable;
        
        public static NodeMapPoint MakeMapPoint(Vector3 pos, float radius, Color color, Transform parent = null)
        {
            GameObject pointGO = new GameObject("NodePoint_" + WPUtils.GetRandomID());
            pointGO.transform.SetParent(parent);
            var point = pointGO.AddComponent<NodeMapPoint>();
            point.Init(pos, radius, color);
            return point;
        }
    }
}
