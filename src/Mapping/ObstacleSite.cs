/*
 * When the site generates, builds a mobility obstacle for the chosen side from the assigned
 * parameters at the site's transform. In the editor it draws the obstacle sections and prop
 * positions from the same factory's position helpers, using the transform's matrix.
 */
using meldefen.Regiments;
using UnityEngine;

namespace meldefen.Mapping
{
    public class ObstacleSite : SiteBase
    {
        public ObstacleParameters parameters;

        public eSides side = eSides.White;

        protected override void Generate(Matrix4x4 trs)
        {
            // With no parameters asset assigned, the site generates nothing and draws no gizmos.
            if (parameters == null)
            {
                return;
            }


            MobilityObstacleFactory.Construct(trs, parameters, side);
        }

        private void OnDrawGizmos()
        {
            if (parameters == null)
            {
                return;
            }

            var obsPosits = MobilityObstacleFactory.GetObstaclePositions(parameters, transform.localToWorldMatrix);
            var propPositions = MobilityObstacleFactory.GetPropPositions(parameters, transform.localToWorldMatrix);

            // Draws one faint cyan circle at the full obstacle radius per section, raised 1 unit
            // above the section position.
            for (var i = 0; i < parameters.sectionCount; i++)
            {
                Visualizer.primitives(eVisType.Gizmo)
                    .Circle(obsPosits[i] + Vector3.up * 1f, Color.cyan / 4f, parameters.radius);
            }

            for (var i = 0; i < parameters.sectionCount; i++)
            {
                // The red inner circle is 20 smaller than the radius and is skipped when the
                // radius is 20 or less. Example: a radius of 35 gives an inner circle of 15.
                var interiorRadius = parameters.radius - 20f;
                if (interiorRadius > 0)
                    Visualizer.primitives(eVisType.Gizmo)
                        .Circle(obsPosits[i] + Vector3.up * 1f, Color.red, interiorRadius);
            }

            // Each of the visSectionCount passes draws the whole propPositions list.
            for (var i = 0; i < parameters.visSectionCount; i++)
            {
                Visualizer.basics(eVisType.Gizmo)
                    .Points(propPositions, Color.cyan / 2f, 3f);
            }
        }
    }
}
