/*
 * Draws a closed line around the playable map boundary once the scene is set up, unless zone
 * display is turned off. The line is a LineRenderer on a holder object under this manager, given
 * the configured material, colour and width, and optionally a distance-based fade component.
 */
using UnityEngine;
using UnityEngine.Rendering;
using meldefen.ComputeShaderProcessors;
using meldefen.Mapping;
using meldefen.Regiments.GUI.WorldGUI;

namespace meldefen.Regiments
{
    /// <summary>
    /// drawing the edge line of the playable map area
    /// </summary>
    public class MapEdgeLineManager : SceneBehaviour
    {
        public Material lineMat;
        public UnityEngine.Color lineColor;
        public float lineWidth;

        #region runtime

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();

            var path = MapInfo.GetPlayPath();

            if (!RENDERINGOVERRIDES.HIDE_ZONES)
                CreateLine(path.ToArray(), GLOBALS.LAYER_WORLDSPACE_GUI_BIT_OFFSET, lineWidth, true);
        }

        protected virtual LineRenderer CreateLine(Vector3[] pathWorld, int layer, float width, bool addFadeOut)
        {
            var holder = LazyInit.FindOrInitObjectInGameplayFolder("MapEdgeLine");
            holder.transform.position = Vector3.zero;
            // Rotating the holder by -90 degrees about X points its local Z straight up, so with
            // TransformZ alignment the line lies flat and faces the sky.
            holder.transform.rotation = Quaternion.Euler(-90, 0, 0);
            holder.transform.parent = transform;

            var lrr = holder.AddComponent<LineRenderer>();

            lrr.numCornerVertices = 12;
            lrr.positionCount = pathWorld.Length;
            lrr.SetPositions(pathWorld);
            lrr.widthMultiplier = width;

            lrr.material = lineMat;
            lrr.startColor = lineColor;
            lrr.endColor = lineColor;

            lrr.enabled = true;
            lrr.textureMode = LineTextureMode.Tile;
            lrr.alignment = LineAlignment.TransformZ;
            lrr.numCornerVertices = 6;
            lrr.gameObject.layer = layer;
            // Loop joins the last path point back to the first, closing the boundary.
            lrr.loop = true;
            lrr.useWorldSpace = true;

            if (addFadeOut)
            {
                var lfo = holder.AddComponent<LineFadeOut>();
                lfo.enabled = true;
                lfo.alphaRange = new FloatRange(0, 1);
                // Fade component is configured to map alpha 0 to 1 across camera distances 100 to
                // 800.
                lfo.distRange = new FloatRange(100, 800);
            }

            return lrr;
        }

        #endregion
    }
}
