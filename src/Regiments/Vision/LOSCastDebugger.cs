/*
 * Scene-view tool that draws line-of-sight results between this object and toTr. OnDrawGizmos
 * prepares the LOS map and creates an LOSMapCaster on first use. Per mode, it draws either a
 * single cast with its reduction, thickness, hard-block and hedge readouts, or a cover search. The
 * caster is disposed when the component is disabled.
 */
using meldefen.Mapping;
using Unity.Profiling;
using Unity.Profiling.LowLevel;
using UnityEngine;

namespace meldefen.Regiments.Vision
{
    [ExecuteAlways]
    public class LOSCastDebugger : MonoBehaviour
    {
        public float visRange = 5000;
        public bool alignCastPointsByHeight = true;
        public Transform toTr;
        public eMode mode;

        private LOSMapCaster losCaster;

        private void OnDisable()
        {
            // Disposing on disable and nulling the field makes the next gizmo pass create a fresh
            // caster.
            if (losCaster != null)
                losCaster.Dispose();
            losCaster = null;
        }

        private void OnDrawGizmos()
        {
            LOSMap.active.Prepare();
            // The map is prepared even when no target is set; without toTr nothing is drawn.
            if (toTr == null)
                return;

            if (losCaster == null)
                losCaster = new LOSMapCaster();

            switch (mode)
            {
                case eMode.Cast:
                    DoCast();
                    break;
                case eMode.FindCover:
                    DoFindCover();
                    break;
            }
        }

        private void DoCast()
        {
            var from = Vector3Extensions.PositiveY(transform.position);
            var to = toTr.position;
            // Height alignment is optional here but always applied in FindCover; either way both
            // ends are then raised 6 units.
            if (alignCastPointsByHeight)
            {
                from = MapHeightQueries.GetAlignedPosition(from);
                to = MapHeightQueries.GetAlignedPosition(to);
            }

            from += Vector3.up * 6;
            to += Vector3.up * 6;

            Visualizer.primitives(eVisType.Gizmo).Circle(from, Color.yellow * 0.6f, 40);
            var castResult = losCaster.Cast(from, to, visRange);
            // Red when the cast reports a hard block, green otherwise; the four labels stack at
            // the cast's end point.
            Visualizer.primitives(eVisType.Gizmo).Line(castResult.from, castResult.to,
                castResult.hasHardBlock ? Color.red : Color.green);

            GizmoText.DrawText("Adj: " + castResult.visReduction.ToString("0.0"), castResult.to, Color.white, 12, 15);
            GizmoText.DrawText("Real: " + castResult.realThickness.ToString("0.0"), castResult.to, Color.white, 12, 30);
            GizmoText.DrawText($"HardBlocked: " + castResult.hasHardBlock, castResult.to, Color.white, 12, 45);
            GizmoText.DrawText($"Hedge: " + castResult.hasHedge, castResult.to, Color.white, 12, 60);
        }

        private void DoFindCover()
        {
            var from = Vector3Extensions.PositiveY(transform.position);
            var to = toTr.position;
            from = MapHeightQueries.GetAlignedPosition(from);
            to = MapHeightQueries.GetAlignedPosition(to);

            from += Vector3.up * 6;
            to += Vector3.up * 6;

            Visualizer.primitives(eVisType.Gizmo).Circle(from, Color.yellow * 0.6f, 10);
            Vector3 cover;
            bool coverAtFrom;
            // When cover is found the path is drawn in two legs, green to the cover point and
            // white from it to the target; otherwise a dimmed direct line is drawn.
            if (losCaster.FindCover(from, to, out cover, out coverAtFrom))
            {
                Visualizer.primitives(eVisType.Gizmo).Line(from, cover, Color.green);
                Visualizer.primitives(eVisType.Gizmo).Line(cover, to, Color.white);
            }
            else
                Visualizer.primitives(eVisType.Gizmo).Line(from, to, Color.white / 2);

            GizmoText.DrawText($"Hedge: " + coverAtFrom, cover, Color.white, 12, 60);
        }

        public enum eMode
        {
            Cast,
            FindCover
        }
    }
}
