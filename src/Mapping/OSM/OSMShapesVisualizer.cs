/*
 * Debug aid that fetches the shapes for one key/value tag pair from the active OSMConverter and
 * draws them as green gizmos.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping.OSM
{
    public class OSMShapesVisualizer : MonoBehaviour
    {
        public string kTag = "";
        public string vTag = "";
        List<MShape> mShapes;
        /// <summary>
        /// Shows -- until GetShapesByTags has run, then the number of fetched shapes.
        /// </summary>
        private string shapesCount
        {
            get
            {
                if (mShapes == null)
                    return "--";
                return "ShapeCount: " + mShapes.Count.ToString();
            }
        }

        public void GetShapesByTags()
        {
            mShapes = OSMConverter.active.GetShapesByTag(kTag, vTag);
        }

        private void OnDrawGizmos()
        {
            if (mShapes == null)
                return;
            Visualizer.basics(eVisType.Gizmo).MShapes(mShapes, Color.green);
        }
    }
}
