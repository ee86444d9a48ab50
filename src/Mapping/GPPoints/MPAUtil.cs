/*
 * Forwards add and remove requests to the MultiplePointArray on the same GameObject, and can
 * rebuild that array's list from the hierarchy.
 */
using UnityEngine;

namespace meldefen.Mapping.GPPoints
{
    public class MPAUtil : MonoBehaviour
    {
        public void AddPoint()
        {
            GetComponent<MultiplePointArray>().AddPoint();
        }
        public void RemovePoint()
        {
            GetComponent<MultiplePointArray>().RemovePoint();
        }
        /// <summary>
        /// Rebuilds the list from the active GPMapPoint components on this object and all of its
        /// descendants, in hierarchy order, discarding the previous order.
        /// </summary>
        public void RecacheChildPoints()
        {
            var mpa = GetComponent<MultiplePointArray>();
            mpa.points.Clear();
            var points = GetComponentsInChildren<GPMapPoint>();
            for (int i = 0; i < points.Length; i++)
            {
                mpa.points.Add(points[i]);
            }
        }
    }
}
