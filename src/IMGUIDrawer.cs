/*
 * Lays out immediate-mode GUI controls in columns that sit side by side, tracking a caret that
 * each draw call moves. StartPanel sets the skin and puts the caret at initialX, initialY; each
 * draw call places its control at the caret and then moves it right, or down to a new row.
 * FinalizePanel draws the column's background, shifts the next column right by panelW and sets
 * caretY to 0. Calls must run in that order, and later columns start at the top, not at initialY.
 */
using UnityEngine;

namespace meldefen {
    public class IMGUIDrawer {

        private float currentPanelPosition;
        private float initialX; private float initialY;
        private float caretX; private float caretY;

        public float lineH = 25;
        public float symbolW = 10;
        public float panelW = 310;
        public float expandW = 20;

        public IMGUIDrawer(float initialX, float initialY = 0f, float panelWidth = 300) {
            panelW = panelWidth;
            this.initialX = initialX;
            this.initialY = initialY;
        }

        public void StartPanel() {
            GUI.skin = GUISkins.active.IMGUISkin;
            GUI.depth = 0;
            currentPanelPosition = initialX;
            caretX = currentPanelPosition;
            caretY = initialY;
        }

        public void FinalizePanel() {
            GUI.depth = 2;
            // The box height is caretY, so it only covers rows that moved the caret down; three
            // rows of lineH 25 give a box 75 high.
            GUI.Box(new Rect(currentPanelPosition, 0, panelW, caretY), "");
            GUI.depth = 0;
            currentPanelPosition += panelW;
            caretX = currentPanelPosition;
            caretY = 0;
            GUI.skin = null;
        }
        
        public void DrawString(string str, bool advanceX = false, bool advanceY = true) {
            // Width is estimated from character count: "Speed" is 5 chars times symbolW 10, so 50
            // px.
            GUI.Label(new Rect(caretX, caretY, str.Length*symbolW, lineH), str);
            if (advanceX == true) { caretX += (str.Length*symbolW); }
            if (advanceY == true) { 
                caretY += lineH;
                caretX = currentPanelPosition;
            }
        }

        public bool DrawToggle(bool value, bool advanceX = true, bool advanceY = false) {
            bool retn = GUI.Toggle(new Rect(caretX, caretY, expandW, lineH), value, "");
            if (advanceX == true) { caretX += expandW; }
            if (advanceY == true) {
                caretY += lineH;
                caretX = currentPanelPosition;
            }
            return retn;
        }

        public bool DrawButton(string str, bool advanceX = true, bool advanceY = false) {
            bool retn = GUI.Button(new Rect(caretX, caretY, str.Length*symbolW, lineH), str);
            if (advanceX == true) { caretX += str.Length*symbolW; }
            if (advanceY == true) {
                caretY += lineH;
                caretX = currentPanelPosition;
            }
            return retn;
        }

        public void DrawSlider(ref float val, float min, float max) {
            // The slider is 80% of panelW wide and always ends the row.
            val = GUI.HorizontalSlider(new Rect(caretX, caretY, panelW*0.8f, lineH), val, min, max);
            caretY += lineH;
            caretX = currentPanelPosition;
        }


        
    }
}
