/*
 * A positioned, coloured marker with a radius that serves as the element of the point arrays. Its
 * positions are read straight from its transform, and MakeMapPoint builds one as a new GameObject.
 */
using System;
using UnityEngine;

namespace meldefen.Mapping.GPPoints
{
    [Serializable]
    [ExecuteInEditMode()]
    public class GPMapPoint : MonoBehaviour
    {
        public float radius;
        public Color color;
        public Vector3 rndWorldPos
        {
            get
            {
                // Computed from the current position and radius on every read and never cached.
                return worldPos.RandomizeCircular(radius);
            }
        }
        public Vector3 worldPos
        {
            get
            {
                return transform.position;
            }
        }
        public Vector3 localPos
        {
            get
            {
                return transform.localPosition;
            }
        }

        public void Init(Vector3 center, float radius, Color color)
        {
            transform.position = center;
            this.radius = radius;
            this.color = color;
        }

        /// <summary>
        /// Sets the parent first and then sets the world position in Init, so the point ends up at
        /// pos whatever the parent's transform is. A null parent leaves it at the scene root.
        /// </summary>
        public static GPMapPoint MakeMapPoint(Vector3 pos, float radius, Color color, Transform parent = null)
        {
            GameObject pointGO = new GameObject("MapPoint_" + WPUtils.GetRandomID());
            pointGO.transform.SetParent(parent);
            var point = pointGO.AddComponent<GPMapPoint>();
            point.Init(pos, radius, color);
            return point;
        }
    }
}
