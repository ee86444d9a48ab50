/*
 * Draws the drag-selection rectangle as an outline with a UILineRenderer. Callers pass a Rect to
 * Draw each time the rectangle changes and call Hide when done.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class HUDSelectionBox : MonoBehaviour
    {

        UILineRenderer lineR;
        
        private static SceneSingletonAccessor<HUDSelectionBox> ia = new SceneSingletonAccessor<HUDSelectionBox>();
        public static HUDSelectionBox instance { get => ia.instance; }

        void Start()
        {
            
            lineR = GetComponent<UILineRenderer>();
            Hide();
        }

        public void Hide()
        {
            lineR.enabled = false;
        }
        
        public void Draw(Rect rect)
        {

            if (!CursorController.active.isVisible)
            {
                lineR.enabled = false;
                return;
            }
            
            lineR.enabled = true;
            
            // Five points trace the outline from the min corner around the rectangle and back to
            // the start, so the last edge closes the shape.
            var points = new Vector2[5];
            points[0] = new Vector2(rect.xMin, rect.yMin);
            points[1] = new Vector2(rect.xMin, rect.yMax);
            points[2] = new Vector2(rect.xMax, rect.yMax);
            points[3] = new Vector2(rect.xMax, rect.yMin);
            points[4] = new Vector2(rect.xMin, rect.yMin);
            
            lineR.Points = points;
            // Marks the graphic dirty so it is rebuilt with the new points.
            lineR.SetAllDirty();
        }
        
    }
}
