/*
 * Places a sector graphic at the selection's center of mass, rotated to the rotate action's look
 * rotation. It is shown only while the action has a context and the cursor is over the play field.
 */
using meldefen.Regiments.UserActions;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class RotateUserActionVisuals : MonoBehaviour
    {
        public Image fill;
        public Image lines;
        public RectTransform center;

        private void Update()
        {
            // Both conditions must hold. With the cursor off the play field, the sector hides even
            // while the action is active.
            if(RotateUserAction.instance.hasContext && CursorData.active.isInPlayField)
            {
                center.transform.position = meldefen.Regiments.UserActions.RotateUserAction.instance.selectionCenterOfMass;

                center.transform.rotation = RotateUserAction.instance.GetLookRot();

                fill.enabled = true;
                lines.enabled = true;
            }
            else
            {
                fill.enabled = false;
                lines.enabled = false;
            }
        }
    }
}
