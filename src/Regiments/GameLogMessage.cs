/*
 * Describes one game log entry: the subject text and its color, a background color, an optional
 * world focus point, and a list of text fragments. One constructor pair derives both colors from
 * the action and the affected side through GetColors; the other pair takes explicit colors. The
 * focus-point overloads chain to them and then switch hasFocusPoint on. The fragments are built
 * once in the constructor, so changing the public fields afterwards does not change what
 * GetComposedMessage returns. An action with no case in the switches throws during construction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Localization;

namespace meldefen.Regiments
{
    public class GameLogMessage
    {
        public eLogActionTypes action;
        public bool hasFocusPoint;
        /// <summary>
        /// Only meaningful when hasFocusPoint is true; otherwise it stays at the default zero
        /// vector.
        /// </summary>
        public Vector3 focusPoint;

        public Color subjectColor;
        public string subject;

        public Color bkgColor;

        /// <summary>
        /// The colored subject followed by a space, then the localized action text.
        /// </summary>
        private List<string> composedMessage;

        public GameLogMessage(eLogActionTypes action, string subject, eSides affectedSide, Vector3 focusPoint) : 
            this(action, subject, affectedSide)
        {
            hasFocusPoint = true;
            this.focusPoint = focusPoint;
        }

        public GameLogMessage(eLogActionTypes action, string subject, eSides affectedSide)
        {
            // Resolving colors first means an action missing from GetColors throws here.
            GetColors(action, affectedSide, out Color subjectColor, out Color bkgColor);

            this.action = action;
            this.subject = subject;

            hasFocusPoint = false;

            this.subjectColor = subjectColor;
            this.bkgColor = bkgColor;
            // Must come after the assignments above, since ComposeMessage reads subject,
            // subjectColor and action.
            this.composedMessage = ComposeMessage();
        }

        public GameLogMessage(eLogActionTypes action, string subject, Color subjectColor, Color bkgColor, Vector3 focusPoint) : 
            this(action, subject, subjectColor, bkgColor)
        {
            hasFocusPoint = true;
            this.focusPoint = focusPoint;
        }

        public GameLogMessage(eLogActionTypes action, string subject, Color subjectColor, Color bkgColor)
        {
            this.action = action;
            this.subject = subject;

            hasFocusPoint = false;

            this.subjectColor = subjectColor;
            this.bkgColor = bkgColor;
            this.composedMessage = ComposeMessage();
        }

        private List<string> ComposeMessage()
        {
            List<string> retList = new List<string>();

            // The subject is wrapped with TagColor and followed by a space so the action text
            // reads on after it.
            retList.Add(subject.TagColor(subjectColor) + " ");

            switch (action)
            {
                case eLogActionTypes.Arrived:
                    retList.Add(LocalizationManager.GetString("LS_GameLogMessage_Arrived"));
                    break;
                case eLogActionTypes.SectorCaptured:
                    retList.Add(LocalizationManager.GetString("LS_GameLogMessage_Capped"));
                    break;
                case eLogActionTypes.SectorBeingCaptured:
                    retList.Add(LocalizationManager.GetString("LS_GameLogMessage_BeingCapped"));
                    break;
                case eLogActionTypes.SectorLost:
                    retList.Add(LocalizationManager.GetString("LS_GameLogMessage_Lost"));
                    break;
                case eLogActionTypes.Destroyed:
                    retList.Add(LocalizationManager.GetString("LS_GameLogMessage_Destroyed"));
                    break;
                case eLogActionTypes.Retreated:
                    retList.Add(LocalizationManager.GetString("LS_GameLogMessage_Retreated"));
                    break;
                case eLogActionTypes.AmmoLow:
                    // Unlike the other cases this calls the two-argument GetString, passing "- "
                    // together with a LS_FloatingMessage key.
                    retList.Add(LocalizationManager.GetString("- ", "LS_FloatingMessage_AmmoLow"));
                    break;
                case eLogActionTypes.Attacked:
                    retList.Add(LocalizationManager.GetString("LS_GameLogMessage_Attacked"));
                    break;
                // Same text as Attacked; the two differ only in the colors GetColors gives them.
                case eLogActionTypes.Attacked_Ally:
                    retList.Add(LocalizationManager.GetString("LS_GameLogMessage_Attacked"));
                    break;
                default:
                    throw new Exception("Unhandled message type");
            }

            return retList;
        }

        public List<string> GetComposedMessage() 
        {
            // Returns the stored list itself, not a copy.
            return composedMessage;
        }

        /// <summary>
        /// The background depends on whether the affected side is the active player's: Destroyed
        /// and Attacked are negative for the player's side and positive otherwise, and
        /// SectorBeingCaptured is negative for the player's side and service otherwise. Every case
        /// but Attacked_Ally colors the subject by affectedSide.
        /// </summary>
        public static void GetColors(eLogActionTypes action, eSides affectedSide, out Color subjColor, out Color bkgColor)
        {
            eSides playerSide = GameQueries.activePlayer.side;

            switch (action)
            {
                case eLogActionTypes.Arrived:
                    subjColor = WPUtils.SideToColor(affectedSide);
                    bkgColor = GlobalColors.active.log_clearColor;
                    break;
                case eLogActionTypes.SectorCaptured:
                    subjColor = WPUtils.SideToColor(affectedSide);
                    bkgColor = GlobalColors.active.log_posColor;
                    break;
                case eLogActionTypes.SectorBeingCaptured:
                    subjColor = WPUtils.SideToColor(affectedSide);
                    bkgColor = affectedSide == playerSide ? GlobalColors.active.log_negColor : GlobalColors.active.log_serviceColor;
                    break;
                case eLogActionTypes.SectorLost:
                    subjColor = WPUtils.SideToColor(affectedSide);
                    bkgColor = GlobalColors.active.log_negColor;
                    break;
                case eLogActionTypes.Destroyed:
                    subjColor = WPUtils.SideToColor(affectedSide);
                    bkgColor = affectedSide == playerSide ? GlobalColors.active.log_negColor : GlobalColors.active.log_posColor;
                    break;
                case eLogActionTypes.Retreated:
                    subjColor = WPUtils.SideToColor(affectedSide);
                    bkgColor = GlobalColors.active.log_serviceColor;
                    break;
                case eLogActionTypes.AmmoLow:
                    subjColor = WPUtils.SideToColor(affectedSide);
                    bkgColor = GlobalColors.active.log_serviceColor;
                    break;
                case eLogActionTypes.Attacked:
                    subjColor = WPUtils.SideToColor(affectedSide);
                    bkgColor = affectedSide == playerSide ? GlobalColors.active.log_negColor : GlobalColors.active.log_posColor;
                    break;
                case eLogActionTypes.Attacked_Ally:
                    // Ignores affectedSide and uses the session's ally color.
                    subjColor = SessionColors.active.GetAllyColor();
                    bkgColor = GlobalColors.active.log_negColor;
                    break;

                default:
                    throw new Exception("Unhandled message type");
            }
        }
    }
}
