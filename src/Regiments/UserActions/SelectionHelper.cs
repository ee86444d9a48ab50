/*
 * Draws the drag selection box on every OnGUI pass while SelectionUserAction is in DragBox, and
 * hides it otherwise.
 */
using meldefen.Regiments.GUI.PlayerGUI;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
    public class SelectionHelper : MonoBehaviour
    {
        private SelectionUserAction sua;

        private void Awake()
        {
            sua = SelectionUserAction.instance;
        }
        private void OnGUI()
        {
            if (sua.state == SelectionUserAction.eSelectionState.DragBox)
                DrawBorder();
            else
                Hide();
        }
        private void DrawBorder()
        {
            Vector3 mousePos = CursorData.active.screenSpacePosition;
            float w = (mousePos.x - sua.startSelectingPosition.x);
            // Screen positions count y from the bottom and the GUI rect counts from the top, so y
            // is flipped. With start (100,500), cursor (300,400) and a screen height of 1080, the
            // rect is at (100,580) with size 200 by 100. Width or height goes negative when
            // dragging left or up.
            float h = ((-mousePos.y) + sua.startSelectingPosition.y);
            float x = sua.startSelectingPosition.x;
            float y = Screen.height - sua.startSelectingPosition.y;
            var rect = new Rect(x, y, w, h);

            HUDSelectionBox.instance.Draw(rect);
        }
        private void Hide()
        {
            HUDSelectionBox.instance.Hide();
        }
    }
}
