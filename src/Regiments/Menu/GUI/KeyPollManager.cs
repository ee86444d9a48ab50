/*
 * Captures a single key press for one KeyCodeController at a time. RequestPoll records the
 * requester and starts a coroutine that each frame scans remappableKeys for a key pressed that
 * frame. A found key is reported through OnKeyBound, or, if the controls settings report a
 * conflict, held back behind a yes/no window whose answer sends OnKeyBound or OnKeyBoundFailed. A
 * timeout, Escape or a left or right click ends the poll through OnKeyBoundFailed. Both events go
 * to every subscriber along with the requesting controller, so listeners compare it with
 * themselves.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using meldefen.Localization;

namespace meldefen.Regiments.Menu.GUI
{
    public class KeyPollManager : MonoBehaviour
    {
        #region Setup_RemappableKeyCodes
        /// <summary>
        /// Modifier keys; key capture in this class scans only remappableKeys.
        /// </summary>
        public static List<KeyCode> remappableModifiers = new List<KeyCode>
        {
            KeyCode.LeftAlt,
            KeyCode.LeftControl,
            KeyCode.LeftShift,
            KeyCode.RightAlt,
            KeyCode.RightControl,
            KeyCode.RightShift,
        };

        /// <summary>
        /// PollForKey returns the first listed key pressed this frame, so if two go down together
        /// the earlier entry wins. Mouse0, Mouse1 and Escape are not listed, so they cannot be
        /// captured and instead end the poll as failures.
        /// </summary>
        public static List<KeyCode> remappableKeys = new List<KeyCode>
        {
            KeyCode.None, 
            KeyCode.A,
            KeyCode.B,
            KeyCode.C,
            KeyCode.D,
            KeyCode.E,
            KeyCode.F,
            KeyCode.G,
            KeyCode.H,
            KeyCode.I,
            KeyCode.J,
            KeyCode.K,
            KeyCode.L,
            KeyCode.M,
            KeyCode.N,
            KeyCode.O,
            KeyCode.P,
            KeyCode.Q,
            KeyCode.R,
            KeyCode.S,
            KeyCode.T,
            KeyCode.U,
            KeyCode.V,
            KeyCode.W,
            KeyCode.X,
            KeyCode.Y,
            KeyCode.Z,
            KeyCode.Alpha0,
            KeyCode.Alpha1,
            KeyCode.Alpha2,
            KeyCode.Alpha3,
            KeyCode.Alpha4,
            KeyCode.Alpha5,
            KeyCode.Alpha6,
            KeyCode.Alpha7,
            KeyCode.Alpha8,
            KeyCode.Alpha9,
            KeyCode.Plus,
            KeyCode.Minus,
            KeyCode.Equals,
            KeyCode.F1,
            KeyCode.F2,
            KeyCode.F3,
            KeyCode.F4,
            KeyCode.F5,
            KeyCode.F6,
            KeyCode.F7,
            KeyCode.F8,
            KeyCode.F9,
            KeyCode.F10,
            KeyCode.F11,
            KeyCode.F12,
            KeyCode.Tab,
            KeyCode.Space,
            KeyCode.Return,
            KeyCode.Backspace,
            KeyCode.CapsLock,
            KeyCode.Delete,
            KeyCode.End,
            KeyCode.PageDown,
            KeyCode.PageUp,
            KeyCode.Insert,
            KeyCode.Home,
            KeyCode.Pause,
            KeyCode.ScrollLock,
            KeyCode.Print,
            KeyCode.Tilde,
            KeyCode.BackQuote,
            KeyCode.Keypad0,
            KeyCode.Keypad1,
            KeyCode.Keypad2,
            KeyCode.Keypad3,
            KeyCode.Keypad4,
            KeyCode.Keypad5,
            KeyCode.Keypad6,
            KeyCode.Keypad7,
            KeyCode.Keypad8,
            KeyCode.Keypad9,
            KeyCode.KeypadDivide,
            KeyCode.KeypadEnter,
            KeyCode.KeypadEquals,
            KeyCode.KeypadMinus,
            KeyCode.KeypadMultiply,
            KeyCode.KeypadPeriod,
            KeyCode.KeypadPlus,
            KeyCode.DownArrow,
            KeyCode.LeftArrow,
            KeyCode.RightArrow,
            KeyCode.UpArrow,
            KeyCode.LeftControl,
            KeyCode.RightControl,
            KeyCode.LeftAlt,
            KeyCode.RightAlt,
            KeyCode.Comma,
            KeyCode.Colon,
            KeyCode.Semicolon,
            KeyCode.Period,
            KeyCode.LeftParen,
            KeyCode.RightParen,
            KeyCode.Less,
            KeyCode.Greater,
            KeyCode.Slash,
            KeyCode.Backslash,
            KeyCode.RightBracket,
            KeyCode.LeftBracket,
            KeyCode.Caret,
            KeyCode.Quote,
            KeyCode.Underscore,
            KeyCode.BackQuote,
            KeyCode.Hash,
            KeyCode.Mouse2,
            KeyCode.Mouse3,
            KeyCode.Mouse4,
            KeyCode.Mouse5,
            KeyCode.Mouse6,
        };
        #endregion


        #region Singleton
        private static SingletonAccessor<KeyPollManager> ia = new SingletonAccessor<KeyPollManager>();
        public static KeyPollManager active
        {
            get
            {
                return ia.instance;
            }
        }
        #endregion


        /// <summary>
        /// The bool is true when Escape ended the poll, which lets the controller clear its binding
        /// instead of restoring it.
        /// </summary>
        public event Action<KeyCodeController, bool> OnKeyBoundFailed;
        public event Action<KeyCodeController, KeyCode> OnKeyBound;


        /// <summary>
        /// Cleared as soon as a key is found or the poll fails, even while a conflict window is
        /// still waiting for an answer.
        /// </summary>
        private bool pollingActive;
        private KeyCodeController currentPoller;
        /// <summary>
        /// Key held between showing the conflict window and the user's answer.
        /// </summary>
        private KeyCode deferredKey;


        public void RequestPoll(KeyCodeController kcc)
        {
            // busy, wait until current poll dies out
            if(pollingActive)
            {
                return;
            }

            currentPoller = kcc;

            pollingActive = true;
            StartCoroutine(KeyPolling());
        }


        private IEnumerator KeyPolling()
        {
            // Summed from unscaled delta time, so the 15-second limit still runs out when
            // timeScale is 0; e.g. 16 seconds without input ends the poll as a non-Escape failure.
            float timer = 0f;

            while(true)
            {
                timer += Time.unscaledDeltaTime;

                KeyCode key = PollForKey();

                // SUCCESS
                if (key != KeyCode.None)
                {
                    // A controller tied to a hotkey function checks the key against that function;
                    // one without uses the single-argument CheckForConflicts overload.
                    if((currentPoller.isHotkeySet && SettingsManager.active.controlsSettings
                    .CheckForConflicts(currentPoller.hotkey, key)) 
                    || (!currentPoller.isHotkeySet && SettingsManager.active.controlsSettings.CheckForConflicts(key)))
                    {
                        string message = LocalizationManager.GetFormatString("LS_Settings_Controls_BindingConflict", key.ToString());

                        YesNoWindowController.active.Show(message, "LS_Yes", "LS_No");
                        YesNoWindowController.active.OnDecision += ConflictWindowDecisionHandler;

                        deferredKey = key;
                    }
                    else
                    {
                        OnKeyBound?.Invoke(currentPoller, key);
                    }


                    pollingActive = false;

                    yield break;
                }

                // FAIL
                if(timer > 15f || Input.GetKeyDown(KeyCode.Escape) || Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
                {
                    pollingActive = false;

                    // GetKeyDown is read again in the same frame, so the flag is true only when
                    // Escape caused the failure.
                    OnKeyBoundFailed?.Invoke(currentPoller, Input.GetKeyDown(KeyCode.Escape));

                    yield break;
                }

                // Waits one frame so the next GetKeyDown checks see new presses.
                yield return null;
            }
        }


        private void ConflictWindowDecisionHandler(bool decision)
        {
            // Unsubscribing first makes the handler run once per conflict window.
            YesNoWindowController.active.OnDecision -= ConflictWindowDecisionHandler;

            if(decision)
            {
                // Accepting binds the deferred key despite the conflict; declining reports a
                // non-Escape failure, so the controller restores its previous key.
                OnKeyBound?.Invoke(currentPoller, deferredKey);
                return;
            }

            OnKeyBoundFailed?.Invoke(currentPoller, false);
        }


        private KeyCode PollForKey()
        {
            for(int ii = 0; ii < remappableKeys.Count; ii ++)
            {
                if (Input.GetKeyDown(remappableKeys[ii]))
                {
                    return remappableKeys[ii];
                }
            }

            return KeyCode.None;
        }
    }
}
