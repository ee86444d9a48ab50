/*
 * Shows one platoon's planned path as sprite points at every target, plus a line from the
 * platoon's current position through the targets. The constructor builds both helpers and hides
 * them. Draw hides everything and redraws on each call, so an earlier path does not stay on
 * screen.
 */
using meldefen.Regiments.GUI;
using meldefen.Regiments.Platoons;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
    public class WaypointTrack
    {
        /// x/3 is real thickness because one step is thickness=4
        [Header("Lines")]
        public float lineWidth = 4;
        public Material lineMaterial;
        public Color lineColor;

        [Header("Points")]
        public float pointSize;
        public Sprite pointSprite;
        public Color pointColor;

        protected HelperLine line;
        protected HelperPointLazyList points;

        public WaypointTrack(float lineWidth, Material lineMaterial, Color lineColor, 
            float pointSize, Sprite pointSprite, Color pointColor)
        {
            this.lineWidth = lineWidth;
            this.lineMaterial = lineMaterial;
            this.lineColor = lineColor;
            this.pointSize = pointSize;
            this.pointSprite = pointSprite;
            this.pointColor = pointColor;

            points = new HelperPointLazyList(10, pointSize, pointSprite, pointColor);
            var lineSetup = new HelperLineSetup(lineWidth, lineMaterial, lineColor);
            // The line texture repeats per segment, corners and caps use 10 vertices each, and
            // fading is on.
            lineSetup.textureMode = LineTextureMode.RepeatPerSegment;
            lineSetup.numCornerVertices = 10;
            lineSetup.numCapVertices = 10;
            lineSetup.fadeEnabled = true;
            line = HelperLineManager.active.RequestHelperLine(lineSetup);

            HideAll();
        }

        public void Draw(PlatoonCore plt, List<Vector3> movTargets)
        {
            HideAll();

            // Because everything is hidden first, a null or empty list leaves nothing shown.
            if (movTargets.IsNullOrEmpty()) return;

            points.Draw(movTargets);

            Vector3 pos = plt.GetPosition();

            // Points cover all targets. A first target closer than 20 is then removed from the
            // caller's own list, so the line runs from the platoon straight to the next target.
            if (pos.XZDistTo(movTargets[0]) < 20f) movTargets.RemoveAt(0);

            // One extra position is added for the platoon itself. For three targets with the first
            // 15 away, the line gets three positions: the platoon, then targets two and three.
            line.lineR.positionCount = movTargets.Count + 1;
            line.lineR.SetPosition(0, pos);
            for (int i = 0; i < movTargets.Count; i++)
            {
                line.lineR.SetPosition(i + 1, movTargets[i]);
            }
            line.Show();
        }

        public void HideAll()
        {
            points.HideAll();
            line.Hide();
        }
    }
}
