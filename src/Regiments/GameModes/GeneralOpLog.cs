/*
 * Builds a general text message for the op log, with a localized header, an author, body lines and
 * an optional picture. The envelope shows the header and a read or unread icon, and the message
 * display adds the joined body, the author and the sprite looked up by GUID. All text is resolved
 * through OpLogString.ToString each time it is applied, so it follows the current localization.
 */
using System;
using meldefen.Localization;
using UnityEngine;
using Random = UnityEngine.Random;

namespace meldefen.Regiments.GameModes
{
    [Serializable]
    public class GeneralOpLog : OpLogMessage
    {
        public OpLogString headerOLS;
        public OpLogString[] bodyOLSes;
        public OpLogString authorOLS;
        /// <summary>
        /// "-1" is the default key. It falls back to OpLogSpriteGuids.fallbackSprite unless "-1" is
        /// itself listed in guids.
        /// </summary>
        public string spriteGuid = "-1";

        /// <summary>
        /// bodyOLSes is a params array, so leaving it out gives an empty body rather than null.
        /// phase and isImportant are fields of the base class.
        /// </summary>
        public GeneralOpLog(OpLogString headerOLS, OpLogString authorOLS, int phase, bool isImportant, string spriteGuid = "-1", params OpLogString[] bodyOLSes)
        {
            this.headerOLS = headerOLS;
            this.authorOLS = authorOLS;
            this.bodyOLSes = bodyOLSes;
            this.phase = phase;
            this.isImportant = isImportant;
            this.spriteGuid = spriteGuid;
        }

        public override void ApplyTo(OpLogEnvelope envelope) {
            base.ApplyTo(envelope);
            // The highlight shows only while the message is both important and still unread, and
            // it goes away once the message is read.
            envelope.impBkg.enabled = isImportant && !isRead;
            envelope.header.text = headerOLS.ToString();
            envelope.icon.sprite = isRead ? OpLogElements.active.msgRead : OpLogElements.active.msgUnread;
            envelope.icon.color = isRead ? OpLogElements.active.colorRead : OpLogElements.active.colorUnread;
        }

        public override void ApplyTo(OpLogMessageDisplay msgDisplay) {
            // Passing true to SwitchDisplay comes before the fields are filled, unlike
            // CurrencyOpLog, whose override does nothing.
            msgDisplay.SwitchDisplay(true);

            msgDisplay.header.text = headerOLS.ToString();
            msgDisplay.body.text = GetBodyString();
            msgDisplay.author.text = authorOLS.ToString();
            Sprite sprite = OpLogSpriteGuids.active.GetSprite(spriteGuid);
            msgDisplay.image.sprite = sprite;
        }

        /// <summary>
        /// Appends a newline after every body line, so two lines "A" and "B" give "A\nB\n", and an
        /// empty array gives "".
        /// </summary>
        public string GetBodyString() {
            string body = "";
            for (int i = 0; i < bodyOLSes.Length; i++) {
                body += bodyOLSes[i].ToString();
                body += "\n";
            }

            return body;
        }
    }
}
