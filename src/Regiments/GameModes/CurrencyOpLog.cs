/*
 * Builds the op log entry for a currency event at a map node. It fills only the envelope line,
 * with a header made from the node's localized name and the amount, and an icon picked by currency
 * and tinted by read state. It never opens a message display. A Gain of 5 gives a header of the
 * node name followed by ": +5 ", and Gain_Hold adds a localized remaining-count text built from
 * servValue.
 */
using System;
using meldefen.Localization;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    [Serializable]
    public class CurrencyOpLog : OpLogMessage
    {
        public enum eCurrency
        {
            VP,
            OP,
            EP
        }

        public enum eEventType
        {
            Gain,
            Gain_Hold,
            Decay
        }

        /// <summary>
        /// Localization IDs handed straight to LocalizationManager.GetString to produce the node
        /// name at the start of the header.
        /// </summary>
        public string[] nodeLocIDs;
        public eSides allegiance;
        public eEventType eventType;
        public eCurrency currency;
        public int value;
        /// <summary>
        /// Used only by Gain_Hold, as the number filled into the "LS_NodeRemaining" text.
        /// </summary>
        public int servValue;
        public override bool useMsgDisplay => false; //Currency event messages are not displayed in the side panel

        public override void ApplyTo(OpLogEnvelope envelope) {
            base.ApplyTo(envelope);
            // The importance background is always turned off for currency entries, whatever
            // isImportant holds.
            envelope.impBkg.enabled = false;
            envelope.header.text = GetEnvelopeHeader();
            envelope.icon.sprite = GetEnvelopeSprite();
            envelope.icon.color = isRead ? OpLogElements.active.colorRead : OpLogElements.active.colorUnread;
        }

        /// <summary>
        /// Left empty because useMsgDisplay is false, so this entry has no body, author or image to
        /// show.
        /// </summary>
        public override void ApplyTo(OpLogMessageDisplay msgDisplay) { }

        /// <summary>
        /// Chooses the header parts by event type, then passes the whole array to
        /// LocalizationManager.GetString. Decay puts the amount inside the "LS_NodeDecay" format
        /// text, while both gain types write it directly as "+value".
        /// </summary>
        public string GetEnvelopeHeader() {
            string[] strs = null;
            String locName = LocalizationManager.GetString(nodeLocIDs);
            switch (eventType) {
                case eEventType.Decay:
                    strs = new[] {locName, ": ", LocalizationManager.GetFormatString("LS_NodeDecay", value)};
                    break;
                case eEventType.Gain:
                    strs = new[] {locName, $": +{value} "};
                    break;
                case eEventType.Gain_Hold:
                    strs = new[] {locName, $": +{value} ", LocalizationManager.GetFormatString("LS_NodeRemaining", servValue)};
                    break;
            }

            return LocalizationManager.GetString(strs);
        }

        /// <summary>
        /// Reads the sprite from the active OpLogElements for VP, OP or EP, and any other enum
        /// value throws.
        /// </summary>
        public Sprite GetEnvelopeSprite() {
            switch (currency) {
                case eCurrency.OP: return OpLogElements.active.opSprite;
                case eCurrency.VP: return OpLogElements.active.vpSprite;
                case eCurrency.EP: return OpLogElements.active.epSprite;
            }

            throw new Exception();
        }
    }
}
