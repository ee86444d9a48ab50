/*
 * Turns button clicks on a platoon item into select and double-click actions, using a two-state
 * machine and a 0.3-second real-time timer. Subclasses supply the platoon and decide what
 * selecting means.
 */
using meldefen.Regiments.Cameras;
using meldefen.Regiments.Platoons;


using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public abstract class PlatoonItemSelectionHandlerBase : MonoBehaviour
    {
        protected Button button;

        protected RTTimer doubleClickTimer;

        protected eState state;
        protected enum eState
        {
            Idle,
            WaitingForSecondClick,
        }

        protected abstract PlatoonCore platoon { get; }

        //---

        void Awake()
        {
            button = GetComponent<Button>();

            // The persistent timer is registered with TimerManager, so OnDestroy has to remove it.
            // It is stopped at once so that no double-click window is open before the first click.
            doubleClickTimer = TimerManager.active.GetRTPersistentTimer(0.3f, "pltitem");
            doubleClickTimer.Stop();
        }

        void OnEnable()
        {
            button.onClick.AddListener(ClickHandler);
        }

        void OnDisable()
        {
            button.onClick.RemoveListener(ClickHandler);
        }

        void OnDestroy()
        {
            TimerManager.active.RemovePersistentTimer(doubleClickTimer);
        }

        //---

        void Update()
        {
            // Once the window runs out without a second click, the handler returns to Idle, so the
            // next click selects again.
            if (doubleClickTimer.isDone)
            {
                doubleClickTimer.Stop();
                state = eState.Idle;
            }
        }

        //---

        protected virtual void ClickHandler()
        {
            switch (state)
            {
                case eState.Idle:
                    SelectPlatoon();
                    doubleClickTimer.Start();
                    state = eState.WaitingForSecondClick;
                    break;

                // A second click within 0.3 seconds centers the camera and does not call
                // SelectPlatoon again, so the first click's selection stays. Either way, the state
                // returns to Idle.
                case eState.WaitingForSecondClick:
                    if (!doubleClickTimer.isDone)
                    {
                        MoveCameraToPlatoon();
                    }
                    doubleClickTimer.Stop();
                    state = eState.Idle;
                    break;
            }
        }

        protected abstract void SelectPlatoon();

        void MoveCameraToPlatoon()
        {
            RegimentsCameraController.active.CenterCameraOnPos(platoon.GetPosition());
        }
    }
}
