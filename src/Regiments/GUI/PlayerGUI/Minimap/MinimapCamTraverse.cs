/*
 * Turns clicks on the minimap into world actions, but only while the input controller allows
 * opportunistic actions. A left click points the camera at the clicked world point, and a right
 * click passes that point to the move action's minimap move attempt. Each mouse button has a
 * one-shot flag that swallows exactly the next click of that button. Pointer enter and exit track
 * whether the cursor is over the minimap and keep the enter event's camera, which
 * GetPointerWorldPosition needs to map the live mouse position.
 */
using meldefen.Regiments.Cameras;
using meldefen.Regiments.UserActions;
using UnityEngine;
using UnityEngine.EventSystems;
using Input = UnityEngine.Input;

namespace meldefen.Regiments.GUI.PlayerGUI.Minimap
{
    public class MinimapCamTraverse : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Assigned in Start; every screen-to-world conversion uses it as the minimap's rectangle.
        /// </summary>
        private RectTransform rectTr;

        private bool LeftClickIgnored;
        private bool RightClickIgnored;

        public static MinimapCamTraverse instance { get { return instanceAccessor.instance; } }

        private static SceneSingletonAccessor<MinimapCamTraverse> instanceAccessor = new SceneSingletonAccessor<MinimapCamTraverse>(false);

        private void Start()
        {
            rectTr = GetComponent<RectTransform>();
        }

        /// <summary>
        /// The flag is cleared by the next left click that gets past the opportunistic-actions
        /// check, and that click does nothing else.
        /// </summary>
        public void IgnoreNextLeftClick()
        {
            LeftClickIgnored = true;
        }

        public void IgnoreNextRightClick()
        {
            RightClickIgnored = true;
        }

        public void OnPointerClick(PointerEventData pointerEventData)
        {
            // This return comes before the ignore flags are checked, so a pending ignore stays
            // armed through clicks that are blocked here.
            if (!InputStateController.active.opportunisticActionsAllowed)
            {
                return;
            }
            if (pointerEventData.button == PointerEventData.InputButton.Left)
            {
                if (LeftClickIgnored)
                {
                    LeftClickIgnored = false;
                    return;
                }
                var worldPos = MinimapUtils.ScreenPointToWorldPos(
                    pointerEventData.position,
                    pointerEventData.pressEventCamera,
                    rectTr);
                CameraControlManager.active.LookAtPositionFromMinimap(worldPos);
            }
            else if (pointerEventData.button == PointerEventData.InputButton.Right)
            {
                if (RightClickIgnored)
                {
                    RightClickIgnored = false;
                    return;
                }
                var worldPos = MinimapUtils.ScreenPointToWorldPos(
                    pointerEventData.position,
                    pointerEventData.pressEventCamera,
                    rectTr);
                MoveUserAction.instance.TrySimpleMoveFromMinimap(worldPos);
            }
        }

        public bool IsPointerOver { get; private set; }

        /// <summary>
        /// Kept from the enter event because GetPointerWorldPosition reads Input.mousePosition
        /// outside any pointer event and so has no event camera of its own.
        /// </summary>
        private Camera EnterEventCamera;

        public void OnPointerEnter(PointerEventData eventData)
        {
            EnterEventCamera = eventData.enterEventCamera;
            IsPointerOver = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            IsPointerOver = false;
        }

        /// <summary>
        /// Returns Vector3.zero when the pointer is outside the minimap. That is also a real world
        /// position, so IsPointerOver is the only way to tell the two cases apart.
        /// </summary>
        public Vector3 GetPointerWorldPosition()
        {
            if (IsPointerOver)
            {
                return MinimapUtils.ScreenPointToWorldPos(Input.mousePosition, EnterEventCamera, rectTr);
            }
            return Vector3.zero;
        }
    }
}
