/*
 * The retreat button is visible only when a platoon is selected and at least one retreat zone is
 * linked to the active player. Depending on a setting, its hotkey may have to be pressed twice. A
 * persistent timer of 0.3 opens the double-tap window: the first key release sets oneClickHappened
 * and starts the timer, and the timer's elapsed event clears the flag. IsInContext returns that
 * flag, so the context icon shows while a second press is awaited.
 */
using System.Linq;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.UserActions;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Command
{
	public class RetreatButtonController : RestrictedButtonController
	{

	    private RTTimer doubleClickTimer;

		protected override bool IsValidPlatoon(PlatoonCore plt)
		{
			return NullChecks.isNotNull(plt);
		}

		protected override bool IsInContext()
		{
            return oneClickHappened;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
		    if (doubleClickTimer == null)
		    {
                // The timer is created only when the field is null and is force-finished straight
                // away, before any key press starts it. OnDisable removes the timer and nulls the
                // field, so every enable builds a new one.
                doubleClickTimer = TimerManager.active.GetRTPersistentTimer(0.3f, "retreatdblclick");
		        doubleClickTimer.ForceFinish();
		    }
		    doubleClickTimer.TimerElapsed += DoubleClickTimerElapsedHandler;
		}

		protected override void OnDisable()
		{
			base.OnDisable();
		    doubleClickTimer.TimerElapsed -= DoubleClickTimerElapsedHandler;
            TimerManager.active.RemovePersistentTimer(doubleClickTimer);
            doubleClickTimer = null;
		}

		public override bool IsVisible()
		{
			if (!base.IsVisible()) return false;
			return ZoneManager.active.retreatZones.FindAllZonesLinkedToCommander(GameQueries.activePlayer).Count() > 0;
		}

	    private bool oneClickHappened = false;
        protected override void Update()
        {
            // Does not call base.Update. Only a key release counts, and with the double-tap
            // setting off the first valid release fires onClick at once. With the setting on, the
            // first release sets the flag and starts the timer. A second release before the timer
            // elapses fires onClick and clears the flag. Otherwise the handler clears the flag,
            // and the next release starts over.
            if (hotkeyCode != KeyCode.None && Input.GetKeyUp(hotkeyCode) && IsValid())
            {
                if (oneClickHappened || !SettingsManager.active.controlsSettings.RetreatOnDoubleTap)
                {
                    button.onClick.Invoke();
                    oneClickHappened = false;
                }
                else
                {
                    oneClickHappened = true;
                    doubleClickTimer.Start();
                }
            }
            contextIcon.enabled = IsVisible() && IsInContext();
        }

        private void DoubleClickTimerElapsedHandler()
        {
            oneClickHappened = false;
        }
    }
}
