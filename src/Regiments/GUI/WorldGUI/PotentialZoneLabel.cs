/*
 * Draws a provisional zone as a circle on a line renderer and fades the circle and its label in
 * and out together. Awake builds a default circle. Show(radius) rebuilds the circle before fading
 * in, and Hide fades both out.
 */
using System.Linq;
using UnityEngine;
using meldefen.Regiments.Zones;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PotentialZoneLabel : ZoneLabelBase
    {
        [SerializeField]
        ZoneLabelAlpha zoneLabelAlpha;

        [SerializeField]
        LineRenderer lineR;

        [SerializeField]
        LineFadeOut lineFader;
        void Awake()
        {
            // A default radius of 100 draws an 80-unit circle until Show(radius) supplies the real
            // radius.
            Prepare(100f);
        }

        public void Show(float radius)
        {
            Prepare(radius);
            Show();
        }

        public void Show()
        {
            lineFader.Show(1f);
            zoneLabelAlpha.Show();
        }

        private void Prepare(float radius)
        {
            // A 240-point circle around the local origin, at 0.8 of the radius. For example, a
            // radius of 50 gives a 40-unit circle.
            var outer = Math3d.Construct.MakeCircleXZ(Vector3.zero, radius * 0.8f, 240);

            lineR.SetPositions(outer.ToArray());

            // The point count follows the returned list, so the line matches however many points
            // the circle has.
            lineR.positionCount = outer.Count;
            
        }

        public void Hide()
        {
            lineFader.Hide();
            zoneLabelAlpha.Hide();
        }
    }
}
