/*
 * Hands out pooled HelperPoint markers and keeps them in lists owned by the caller, which are
 * redrawn from position arrays. HelperPointArrayManager creates each point from one prefab and
 * initializes it, and HelperPointLazyList grows its list through the manager so it has at least as
 * many points as positions. Each Draw hides every point first and then shows one per position, so
 * points beyond the current count stay hidden.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GUI
{
    public class HelperPointArrayManager : MonoBehaviour
    {
        public static HelperPointArrayManager active => instance.instance;
        static SceneSingletonAccessor<HelperPointArrayManager> instance = new(false);

        public GameObject basicPrefab;

        void Start()
        {
            // The pool for the marker prefab is set up in Start; it is the same prefab GetPoint
            // instantiates from.
            PoolsManager.active.LazilyInitializeNewPool(basicPrefab, 30);
        }

        public HelperPoint GetPoint(float size, Sprite sprite, Color color)
        {
            var result = PoolsManager.Instantiate(basicPrefab).GetComponent<HelperPoint>();
            result.Init(size, sprite, color);
            return result;
        }
    }

    public class HelperPointLazyList
    {
        public List<HelperPoint> points { get; protected set; }
        Sprite sprite;
        Color color;
        float size;

        /// <summary>
        /// Sprite, colour and size are stored so that points added later by UpdateCount match the
        /// ones created now.
        /// </summary>
        public HelperPointLazyList(int count, float size, Sprite sprite, Color color)
        {
            this.sprite = sprite;
            this.color = color;
            this.size = size;
            points = new List<HelperPoint>();

            UpdateCount(count);
        }

        /// <summary>
        /// rotations is read with the same index as positions, so it needs at least positions.Count
        /// entries.
        /// </summary>
        public void Draw(IList<Vector3> positions, IList<Quaternion> rotations)
        {
            UpdateCount(positions.Count);
            
            // Hiding everything first matters when fewer positions arrive than before: with 5
            // points and 3 positions, points 3 and 4 end up hidden.
            HideAll();

            for (int i = 0; i < positions.Count; i++)
            {
                points[i].Draw(positions[i], rotations[i]);
            }
        }
        public void Draw(IList<Vector3> positions, Quaternion rotation)
        {
            UpdateCount(positions.Count);

            HideAll();

            for (int i = 0; i < positions.Count; i++)
            {
                points[i].Draw(positions[i], rotation);
            }
        }
        public void Draw(IList<Vector3> positions)
        {
            UpdateCount(positions.Count);
            
            HideAll();

            for (int i = 0; i < positions.Count; i++)
            {
                points[i].Draw(positions[i]);
            }
        }

        /// <summary>
        /// Points are never removed; a smaller count keeps the existing ones.
        /// </summary>
        public void UpdateCount(int count)
        {
            while (points.Count < count)
            {
                points.Add(HelperPointArrayManager.active.GetPoint(size, sprite, color));
            }
        }

        public void HideAll()
        {
            for (int i = 0; i < points.Count; i++)
            {
                points[i].Hide();
            }
        }
    }
}
