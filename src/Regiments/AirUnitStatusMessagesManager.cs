using meldefen.Regiments;
using meldefen.Regiments.Aircraft;
using meldefen.Regiments.GUI.WorldGUI;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments
{
    public class AirUnitStatusMessagesManager : SerializedMonoBehaviour
    {
        /// <summary>
        /// Scene singleton; the instance comes from the accessor below.
        /// </summary>
        public static AirUnitStatusMessagesManager active => ia.instance; //singleton object
        private static SceneSingletonAccessor<AirUnitStatusMessagesManager> ia = new SceneSingletonAccessor<AirUnitStatusMessagesManager>();
        //--------------------------------------

        private List<AirUnitStatusMessagesList> receivers; //air unit messages lists (world gui)

        [SerializeField]
        private Dictionary<eStatusMessageType, Color> msgTypesToColor;

        [SerializeField]
        private Dictionary<eStatusMessageType, Sprite> msgTypesToSprite;

        void Awake()
        {
            // Created in Awake so lists that register in their own Start or OnEnable find a ready
            // list.
            receivers = new List<AirUnitStatusMessagesList>();
        }

        /// <summary>
        /// Add a messages list to the receivers
        /// </summary>
        /// <param name="pltMsgList"></param>
        public void Register(AirUnitStatusMessagesList pltMsgList)
        {
            receivers.Add(pltMsgList);
        }

        /// <summary>
        /// Remove a messages list from receivers
        /// </summary>
        /// <param name="pltMsgList"></param>
        public void Unregister(AirUnitStatusMessagesList pltMsgList)
        {
            receivers.Remove(pltMsgList);
        }

        public void AddMessage(AirUnitCore unit, eStatusMessageType msgType, string message, bool isVisibleForAll = false)
        {
            // Messages hidden from this unit's caller are dropped unless the caller forces
            // visibility for all.
            if (!isVisibleForAll && ! MessageVisibility.IsVisible(unit.caller)) { return; }
            
            // Find returns null when no list is registered for the unit; the message is then
            // dropped.
            AirUnitStatusMessagesList chosenList = receivers.Find(r => r.airUnit == unit);
            if (chosenList == null) { return; }

            // Both dictionaries must have an entry for every message type used, or the indexer
            // throws KeyNotFoundException.
            Color chosenColor = msgTypesToColor[msgType];
            Sprite chosenSprite = msgTypesToSprite[msgType];

            chosenList.AddMessage(message, chosenSprite, chosenColor);
        }

    }
}
