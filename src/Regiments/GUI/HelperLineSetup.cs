/*
 * Holds a serializable description of how a helper line looks, and copies it onto a HelperLine's
 * LineRenderer and LineFadeOut in one call. Width and colour each have a flat mode, which sets
 * start and end to a single value, and a mode that assigns a curve or a gradient instead. The
 * constructor fills in the flat case; the other fields keep their initializer values unless they
 * are edited in the inspector.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace meldefen.Regiments.GUI
{
    [System.Serializable]
    public class HelperLineSetup
    {
        public Material material;

        [Space(3)]
        public eWidthMode widthMode;
        public float width = 1;
        public AnimationCurve widthCurve;

        [Space(3)]
        public eColorMode colorMode;
        public Color color;
        public Gradient colorGradient;

        [Space(3)]
        public bool useWorldSpace = true;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.Off;
        public LineAlignment alignment = LineAlignment.View;
        public LineTextureMode textureMode = LineTextureMode.Tile;
        [Space(3)]
        public int numCapVertices;
        public int numCornerVertices;

        [Space(5)]
        public bool fadeEnabled = false;
        /// <summary>
        /// These ranges are handed unchanged to the line's fader, which uses them to turn camera
        /// distance into an alpha.
        /// </summary>
        public FloatRange distRange = new FloatRange(0, 500);
        public FloatRange alphaRange = new FloatRange(0, 1);

        bool flatColor => colorMode == eColorMode.Flat;
        bool flatWidth => widthMode == eWidthMode.Flat;

        public enum eColorMode
        {
            Flat,
            Gradient
        }

        public enum eWidthMode
        {
            Flat,
            Curve
        }

        /// <summary>
        /// Only material, flat width, flat colour and corner vertices are set here; the other
        /// fields keep their initializer values, such as world space, shadows off and view
        /// alignment.
        /// </summary>
        public HelperLineSetup(float width, Material material, Color color, int cornerVertices = 0)
        {
            this.material = material;
            this.widthMode = eWidthMode.Flat;
            this.width = width;

            this.colorMode = eColorMode.Flat;
            this.color = color;

            this.numCornerVertices = cornerVertices;
        }

        public void Apply(HelperLine line)
        {
            line.lineR.material = material;

            // In flat mode the curve is left untouched, and in curve mode the flat width is not
            // used.
            if (widthMode == eWidthMode.Flat)
            {
                line.lineR.startWidth = width;
                line.lineR.endWidth = width;
            }
            else
            {
                line.lineR.widthCurve = widthCurve;
            }

            line.lineR.useWorldSpace = useWorldSpace;
            line.lineR.shadowCastingMode = shadowCastingMode;
            line.lineR.alignment = alignment;
            line.lineR.textureMode = textureMode;
            line.lineR.numCapVertices = numCapVertices;
            line.lineR.numCornerVertices = numCornerVertices;

            if (colorMode == eColorMode.Flat)
            {
                line.lineR.startColor = color;
                line.lineR.endColor = color;
            }
            else
            {
                line.lineR.colorGradient = colorGradient;
            }

            // Enables the fader and makes its alpha instant whenever the colour is a gradient or
            // fading is switched off, so only a flat colour with fadeEnabled eases toward its
            // target. For example, Gradient mode with fadeEnabled true still gives
            // forceAlphaIsInstant true.
            line.fadeOut.enabled = true;
            line.fadeOut.forceAlphaIsInstant = (colorMode != eColorMode.Flat || !fadeEnabled);
            line.fadeOut.alphaRange = alphaRange;
            line.fadeOut.distRange = distRange;
        }
    }
}
