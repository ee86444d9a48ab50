/*
 * Holds an ordered, inspector-edited list of campaign step records, reachable through a static
 * singleton accessor. Each record has a type tag plus fields for a header localization ID, intro
 * sequence parameters and an operation descriptor, and its private flag properties test the tag.
 */
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI;
using meldefen.Regiments.Menu.GUI;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Menu
{
    public class CampaignSelectionList : MonoBehaviour
    {
        #region Singleton
        private static SingletonAccessor<CampaignSelectionList> ia = new SingletonAccessor<CampaignSelectionList>();
        public static CampaignSelectionList active
        {
            get
            {
                return ia.instance;
            }
        }
        #endregion


        /// <summary>
        /// Serialized public list, so its order is the order set in the inspector.
        /// </summary>
        public List<CampaignStepRecord> campaignDesc;


        #region nested classes / structs
        [System.Serializable]
        public class CampaignStepRecord
        {
            /// <summary>
            /// Empty is the enum's zero value, so a record whose type was never set counts as
            /// Empty.
            /// </summary>
            public enum eType { Empty, Header, Intro, Operation }
            public eType type;

            public string headerLocID;

            public GUI.CampaignMenu.IntroSequenceParameters introDesc;

            public WarfareCampaignDescriptor operationDesc;


            // flag accessors
            private bool isEmpty
            {
                // Each flag compares against one enum value, so exactly one of the four flags is
                // true for any record.
                get
                {
                    return type == eType.Empty;
                }
            }

            private bool isHeader
            {
                get
                {
                    return type == eType.Header;
                }
            }

            private bool isIntro
            {
                get
                {
                    return type == eType.Intro;
                }
            }

            private bool isOp
            {
                get
                {
                    return type == eType.Operation;
                }
            }
        }
        #endregion

    }
}
