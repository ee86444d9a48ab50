/*
 * Base for scene components that generate GameObjects from point arrays placed under them.
 * Subclasses implement Generate, and the helpers gather the SitePointArray children and their
 * points.
 */
using System.Collections.Generic;
using meldefen.Mapping.Markup;
using UnityEngine;
using System.Linq;

namespace meldefen.Mapping
{
    public abstract class PlacerBase : MonoBehaviour
    {
        public Color areaColor;

        public abstract List<GameObject> Generate();

        protected virtual void Reset()
        {
            this.areaColor = Color.white;
        }

        /// <summary>
        /// Finds every T in the scene and keeps only those that are active and enabled.
        /// </summary>
        public static List<T> GetAllPlacersOnScene<T>() where T : PlacerBase
        {
            return FindObjectsOfType<T>().Where(a => a.isActiveAndEnabled).ToList();
        }

        /// <summary>
        /// Flattens the points of every SitePointArray on this object and its children into one
        /// list, in the order GetComponentsInChildren returns the arrays.
        /// </summary>
        public virtual List<SitePoint> GetPoints()
        {
            return gameObject.GetComponentsInChildren<SitePointArray>()
                .Select(a => a.GetPoints()).ToFlatList();
        }

        public virtual List<SitePointArray> GetPointArrays()
        {
            return gameObject.GetComponentsInChildren<SitePointArray>().ToList();
        }

        /// <summary>
        /// Creates an empty array and parents it here, so that GetPoints and GetPointArrays pick it
        /// up.
        /// </summary>
        public virtual SitePointArray AddPPAManually()
        {
            var ppa = SitePointArray.MakeArray(0);
            ppa.transform.SetParent(transform);
            return ppa;
        }
    }
}
