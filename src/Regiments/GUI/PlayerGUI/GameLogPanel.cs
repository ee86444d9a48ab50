/*
 * Holds the visible game log. AddMessage spawns a GameLogMessageController under the content
 * transform, tracks it in a list and trims the oldest entry. RemoveMessage drops a given entry and
 * destroys it. The hint arrow shows while more than one entry exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class GameLogPanel : MonoBehaviour
    {
        private static SceneSingletonAccessor<GameLogPanel> ia = new SceneSingletonAccessor<GameLogPanel>();
        public static GameLogPanel active { get => ia.instance; }

        public GameObject logMessagPrefab;
        public Transform contentTransform;
        public Image hintArrow;

        int maxLogMessages = 10;
        
        List<GameLogMessageController> messages;
        
        void Awake()
        {
            messages = new List<GameLogMessageController>();
            // Removes any children already under the content transform, so only spawned entries
            // remain.
            contentTransform.ClearChildren();
        }

        private void Update()
        {
            hintArrow.enabled = messages.Count > 1;
        }

        public void AddMessage(GameLogMessage gameLogMessage)
        {
            var gameLogMessageGo = Instantiate(logMessagPrefab, contentTransform);
            var gameLogMessageController = gameLogMessageGo.GetComponent<GameLogMessageController>();
            gameLogMessageController.SetMessage(gameLogMessage);
            messages.Add(gameLogMessageController);

            // The check runs after adding. With 9 entries, the tenth add brings the count to 10
            // and the oldest is destroyed, which leaves at most 9.
            if (messages.Count == maxLogMessages)
            {
                var oldestMessage = messages[0];
                messages.Remove(oldestMessage);
                Destroy(oldestMessage.gameObject);
            }
        }

        public void RemoveMessage(GameLogMessageController message)
        {
            messages.Remove(message);
            Destroy(message.gameObject);
        }
    }
    
    
}
