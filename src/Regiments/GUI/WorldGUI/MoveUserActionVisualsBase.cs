/*
 * Shared world visuals for a move user action. While the action is in its Complex state and map
 * clicks are allowed, it draws helper points along the move points. It also places a sector
 * graphic at the start position, rotated to match. Otherwise it hides both. Subclasses must set
 * moveUserAction before the first Update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using meldefen.Regiments.UserActions;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public abstract class MoveUserActionVisualsBase<T> : MonoBehaviour where T:MoveUserAction
    {
        protected T moveUserAction;

        [Header("Points")]
        protected HelperPointLazyList points;

        public float pointSize;
        public Sprite pointSprite;
        public Color pointColor;

        [Header("Sector")]
        public Image fill;

        [Header("Sector")]
        public Image lines;

        public RectTransform center;

        protected virtual void Start()
        {
            // The points come from a lazily managed list of helper points built in Start with the
            // configured size, sprite and color.
            points = new HelperPointLazyList(12, pointSize, pointSprite, pointColor);
        }

        protected virtual void Update()
        {
            if(ShouldDraw())
            {
                List<Vector3> terrainPoints;
                Quaternion rot;
                // The action supplies both the terrain points and the rotation, so the points and
                // the sector stay aligned.
                moveUserAction.GetMovePoints(out terrainPoints, out rot);

                points.Draw(terrainPoints, rot);

                center.transform.position = moveUserAction.terrainStartPosition;
                center.transform.rotation = rot;

                SwitchBasicVisElements(true);

                
            }
            else
            {
                points.HideAll();

                SwitchBasicVisElements(false);
               
            }
        }

        protected void SwitchBasicVisElements(bool state)
        {
            fill.enabled = state;
            lines.enabled = state;
        }

        /// <summary>
        /// Subclasses may override this to draw in other states. The base draws only in the Complex
        /// state with map clicks allowed.
        /// </summary>
        protected virtual bool ShouldDraw()
        {
            return moveUserAction.moveState == MoveUserAction.eMoveState.Complex && moveUserAction.IsMapClickAllowed();
        }
    }
}
