/*
 * Shows one rebindable key option. Clicking its button shows a waiting label and asks the shared
 * KeyPollManager to capture a key; the manager's bound and failed events carry the requesting
 * controller. Every controller subscribes to both events, so only the requester changes its key,
 * but all refresh their conflict colour, and every bound event raises OnKeyChanged on each one. A
 * coroutine also rechecks the conflict colour a few times a second while enabled.
 */
using meldefen.Localization;
using meldefen.Regiments.Settings;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI
{
    public class KeyCodeController : OptionElementBase
    {
        /// <summary>
        /// KeyCode.None is what an Escape-cancelled poll assigns; the label then shows its ToString
        /// text.
        /// </summary>
        public KeyCode boundKey { get; protected set; }

        [SerializeField]
        private TextMeshProUGUI keyLabel;
        [SerializeField]
        private Regiments.GUI.TextHighlight keyHighlight;
        [SerializeField]
        private Button keyButton;

        [HideInInspector]
        public event Action OnKeyChanged;

        /// <summary>
        /// Read only when isHotkeySet is true; otherwise this row is never shown as conflicting.
        /// </summary>
        [HideInInspector]
        public ControlsSettings.eHotkeyFunction hotkey;
        [HideInInspector]
        public bool isHotkeySet;

        public Color normalColor;
        public Color conflictColor;
        

        public void Init(string locID, KeyCode initVal)
        {
            locTR.SetID(locID);

            SetBoundKey(initVal);

            KeyPollManager.active.OnKeyBound += KeyBoundHandler;
            KeyPollManager.active.OnKeyBoundFailed += KeyBoundFailed;

            keyButton.onClick.AddListener(ButtonClickHandler);
        }

        private void OnEnable()
        {
            // Coroutines stop when the GameObject is deactivated, so each enable starts a new
            // colour loop.
            StartCoroutine(ColorUpdate());
        }

        private void ButtonClickHandler()
        {
            SetWaitingKey();

            // RequestPoll returns without polling when another poll is running; this label then
            // keeps the waiting text until SetBoundKey runs on it again.
            KeyPollManager.active.RequestPoll(this);
        }

        private void KeyBoundHandler(KeyCodeController kcc, KeyCode newBoundKey)
        {
            // Every controller gets this event, so only the one that asked for the poll takes the
            // new key.
            if(kcc == this)
            {
                SetBoundKey(newBoundKey);
            }

            UpdateColor();

            OnKeyChanged?.Invoke();
        }

        private void KeyBoundFailed(KeyCodeController kcc, bool escPressed)
        {
            if (kcc == this)
            {
                // Escape clears the binding to None; a timeout, a left or right click, or a
                // declined conflict reassigns the previous key, which also replaces the waiting
                // text.
                SetBoundKey((escPressed) ? KeyCode.None : boundKey);
            }

            UpdateColor();
        }


        public KeyCode GetValue()
        {
            return boundKey;
        }


        public void SetValue(KeyCode key)
        {
            SetBoundKey(key);
        }


        private void SetBoundKey(KeyCode key)
        {
            boundKey = key;

            switch(key)
            {
                case KeyCode.Mouse0:
                    keyLabel.text = LocalizationManager.GetString("LS_Key_LMB_Short");
                    break;

                case KeyCode.Mouse1:
                    keyLabel.text = LocalizationManager.GetString("LS_Key_RMB_Short");
                    break;

                case KeyCode.Mouse2:
                    keyLabel.text = LocalizationManager.GetString("LS_Key_MMB_Short");
                    break;

                default:
                    keyLabel.text = key.ToString();
                    break;
            }

            UpdateColor();
        }


        private void UpdateColor()
        {
            // Needs a hotkey assignment, an active controls tab and its live settings; if any is
            // missing the row counts as not conflicting.
            bool isConflicting = (isHotkeySet && NullChecks.isNotNull(SettingsMenu.ControlsSettingsTab.active)
                && NullChecks.isNotNull(SettingsMenu.ControlsSettingsTab.active.liveSettings) 
                && SettingsMenu.ControlsSettingsTab.active.liveSettings.CheckForConflicts(hotkey, boundKey));

            keyHighlight.customBkpColor = isConflicting ? conflictColor : normalColor;

            keyHighlight.ForceHighlight();
            keyHighlight.ClearState();
        }


        private void SetWaitingKey()
        {
            keyLabel.text = LocalizationManager.GetString("LS_Settings_Controls_BindWaiting");
        }

        private IEnumerator ColorUpdate()
        {
            // Interval is drawn once per coroutine between 0.2 and 0.35 real seconds, e.g. 0.27,
            // so rows recheck at different moments; realtime waits keep it running when timeScale
            // is 0.
            WaitForSecondsRealtime wfs = new WaitForSecondsRealtime(0.2f + UnityEngine.Random.Range(0f, 0.15f));

            while (true)
            {
                yield return wfs;

                UpdateColor();
            }
        }
    }
}
