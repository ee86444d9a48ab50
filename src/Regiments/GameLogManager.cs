/*
 * Static entry point that forwards adding and removing game log messages to the active
 * GameLogPanel.
 */
using meldefen.Regiments.GUI.PlayerGUI;
using UnityEngine;

namespace meldefen.Regiments
{
    public static class GameLogManager
    {
        public static void AddMessage(GameLogMessage gameLogMessage)
        {
            GameLogPanel.active.AddMessage(gameLogMessage);
        }

        public static void RemoveMessage(GameLogMessageController gameLogMessage)
        {
            GameLogPanel.active.RemoveMessage(gameLogMessage);
        }
    }
}
