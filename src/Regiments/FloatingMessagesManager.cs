/*
 * Shows short-lived world-space text pop-ups drawn from a shared pool and returns them to it once
 * they finish. Callers use AddMessage: the side and commander overloads drop a message the viewer
 * may not see, and otherwise pass it on to the base overload. The base overload spawns a pop-up
 * and tracks it in activeMessages. Update then releases every pop-up whose isDone is set back to
 * the pool. Start must run before any AddMessage call, because it creates the list and prepares
 * the pool.
 */
using System.Collections.Generic;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI.WorldGUI;
using UnityEngine;

namespace meldefen.Regiments
{
    public class FloatingMessagesManager : MonoBehaviour
    {
        public static FloatingMessagesManager active => ia.instance;
        private static SceneSingletonAccessor<FloatingMessagesManager> ia = new SceneSingletonAccessor<FloatingMessagesManager>();
        //--------------------

        // START -------- PREFABS & EXPOSED CONFIG PARAMETERS --------

        public GameObject popUpPrefab; //prefab for the pop up

        // A list of all active floating messages in the game
        private List<FloatingMessage> activeMessages;
        // END ---------- PREFABS & EXPOSED CONFIG PARAMETERS --------

        // START --------- COLORING -------------
        public Color xpColor;
        public Color supressedColor;
        public Color panicColor;
        public Color ammoLowColor;
        public Color ammoNoneColor;
        public Color coverColor;
        public Color entrenchColor;
        public Color levelUpColor;
        // END ------------ COLORING -------------

        void Start()
        {
            activeMessages = new List<FloatingMessage>();

            // Prepares the pool entry for popUpPrefab, which both Instantiate and ReleaseInstance
            // below are keyed on.
            PoolsManager.active.floatMessagesPool.LazilyInitializeNewPool(popUpPrefab, 30);
        }

        void Update()
        {
            //Release all finished messages back to the pool
            for(int i = 0; i < activeMessages.Count; i++)
            {
                if(activeMessages[i].isDone)
                {
                    PoolsManager.active.floatMessagesPool.ReleaseInstance(popUpPrefab, activeMessages[i].gameObject);
                }
            }

            // Removal comes after the release loop, so each finished pop-up is returned to the
            // pool before its reference leaves the list.
            activeMessages.RemoveAll(pu => pu.isDone);
        }

        public void AddMessage(Vector3 position, string message, Color color, eSides senderSide, float fontSize = 8f, float longevity01 = 1f)
        {
            if (!MessageVisibility.IsVisible(senderSide)) { return; }
            AddMessage(position, message, color, fontSize, longevity01);
        }

        public void AddMessage(Vector3 position, string message, Color color, Commander sender, float fontSize = 8f, float longevity01 = 1f)
        {
            if (!MessageVisibility.IsVisible(sender)) { return; }
            AddMessage(position, message, color, fontSize, longevity01);
        }

        public void AddMessage(Vector3 position, string locID, Color color, float fontSize = 8f, float longevity01 = 1f)
        {
            // The point is raised 10 units here and 20 more at spawn, so a message for y = 5
            // appears at y = 35.
            position += Vector3.up * 10f;

            FloatingMessage chosenPopUp = PoolsManager.active.floatMessagesPool.Instantiate(popUpPrefab, position+Vector3.up*20f, Quaternion.identity);

            chosenPopUp.SetMessage(locID, color, fontSize, longevity01);
            activeMessages.Add(chosenPopUp);
        }
    }
}
