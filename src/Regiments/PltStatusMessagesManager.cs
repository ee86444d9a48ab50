/*
 * Forwards status messages to the message list shown for a platoon. Lists register themselves;
 * AddMessage drops a message unless its commander is visible or isVisibleForAll is set, looks up a
 * color and sprite for the message type, finds the first registered list for that platoon, and
 * passes everything to it. Messages for platoons without a registered list are dropped.
 */
using System.Collections.Generic;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.GUI.WorldGUI;
using Sirenix.OdinInspector;
using UnityEngine;

namespace meldefen.Regiments
{
    /// <summary>
    /// Makes platoon status messages possible
    /// Highly inefficient, but not something we're worried about performance-wise
    /// </summary>
    public class PltStatusMessagesManager : SerializedMonoBehaviour
    {
        /// <summary>
        /// Searched linearly for every message.
        /// </summary>
        private List<PltStatusMessagesList> receivers;

        [SerializeField]
        private Dictionary<eStatusMessageType, Color> msgTypesToColor;
        [SerializeField]
        private Dictionary<eStatusMessageType, Sprite> msgTypesToSprite;

        #region Singleton

        private static SceneSingletonAccessor<PltStatusMessagesManager> ia
            = new SceneSingletonAccessor<PltStatusMessagesManager>();

        public static PltStatusMessagesManager active => ia.instance;

        #endregion

        #region Unity events

        private void Awake()
        {
            this.receivers = new List<PltStatusMessagesList>();
        }

        #endregion

        public void Register(PltStatusMessagesList pltMsgList)
        {
            this.receivers.Add(pltMsgList);       
        }

        public void Unregister(PltStatusMessagesList pltMsgList)
        {
            this.receivers.Remove(pltMsgList);
        }

        public void AddMessage(PlatoonCore plt, eStatusMessageType msgType,  string message, bool isVisibleForAll = false)
        {
            if (!isVisibleForAll && !MessageVisibility.IsVisible(plt.commander))
            {
                return;
            }
            // Every message type used must have entries in both dictionaries, otherwise the
            // indexer throws.
            var color = this.msgTypesToColor[msgType];
            var icon = this.msgTypesToSprite[msgType];

            // If a list was registered twice, the first entry found receives the message.
            var receiver = this.receivers.Find(r => r.platoon == plt);

            if (NullChecks.isNull(receiver))
                return;

            receiver.AddMessage(message, icon, color);
        }

    }

}
