/*
 * Holds the setup and per-use state of a hotkey-driven line-of-sight tool. ActiveCheck is true
 * while the LOS tool hotkey is held, input is enabled and the cursor is over the play field. The
 * remaining fields keep a caster, its last result, an Idle or Active state and the two end
 * positions.
 */
using meldefen.Regiments.GUI.WorldGUI;
using meldefen.Regiments.Vision;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
    public class DisplayLOSToolUserAction : UserAction
    {
        private enum eState
        {
            Idle,
            Active
        }

        private bool ActiveCheck => Input.GetKey(SettingsManager.active.controlsSettings.Hotkey_LOSTool)
            && !inputState.isInputDisabled && CursorData.active.isInPlayField;

        public LOSToolRanges losRanges;
        public float fallBackVisionRange = 500f;

        private LOSMapCaster losCaster;
        private LOSCastResult losCast;
        private eState state;
        private Vector3 fromPos;
        private Vector3 toPos;
    }
}
