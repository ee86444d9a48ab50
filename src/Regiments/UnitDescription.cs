/*
 * Asset holding the localization keys and display data for one unit type, created from the Unity
 * asset menu. Its methods build the key sequences used for the description text, the encyclopedia
 * name, the platoon label and the in-game short and long names. The supplyNameHack flag swaps
 * these to use the extra name key in place of the short or long name compositions.
 */
using UnityEngine;
using meldefen.Regiments.Platoons;
using meldefen.Localization;

namespace meldefen.Regiments
{   
    [CreateAssetMenu(menuName = "Gameplay/Unit Description")]
    public class UnitDescription : ScriptableObject
    {
        /// <summary>
        /// The name key fields default to prefixes and are expected to be completed per asset in
        /// the inspector.
        /// </summary>
        [SerializeField]
        protected string shortNameLocID = "LS_Unit_Short_";

        [SerializeField]
        protected string longNameLocID = "LS_Unit_Long_";

        [SerializeField]
        protected string extraNameLocID = "";

        public string typeLocID = "LS_UnitDesc_Class_";        
        public string dateOfIntro = "1980";
        
        public string authorLocID = "LS_UnitDesc_Author_";
        public string typeDescLocID = "LS_ClassDesc_";
        public string flavDescLocID = "LS_Unit_Flav_";
        public Sprite thumbnail;

        /// <summary>
        /// When set, labels and short names use only extraNameLocID, and the encyclopedia name uses
        /// only the long key.
        /// </summary>
        public bool supplyNameHack = false;

        public string GetDescription()
        {            
            // The flavor key is passed together with quote and newline strings placed before and
            // after it.
            var flavDesc = LocalizationManager.GetString("'", flavDescLocID, "'\n");
            // The author line is added only when authorLocID is non-empty. Otherwise the result is
            // just the flavor text.
            var authorDesc = string.IsNullOrEmpty(authorLocID) ? "" : LocalizationManager.GetString("\n - ", authorLocID, "");
            return flavDesc + authorDesc;
        }

        private bool isSupply => typeLocID == "LS_UnitDesc_Class_SupplyHelo" || typeLocID == "LS_UnitDesc_Class_Supply";
        private bool isTransport => typeLocID == "LS_UnitDesc_Class_Transport";

        public string GetRegipediaLocID()
        {
            if (!supplyNameHack)
            {
                // Without the hack, the long key and the extra key are joined with a space. The
                // space is added even when the extra key is empty.
                return longNameLocID + " " + GetExtraLocID();
            }
            else
            {
                return longNameLocID;
            }
        }

        public string GetExtraLocID()
        {
            return extraNameLocID;
        }

        /// <summary>
        /// Not the complete type ID, short form, has to be followed by the complete number of soldiers
        /// </summary>
        /// <returns></returns>
        public string[] GetPltLabelName()
        {
            // Returns three parts, short key, newline and extra key, or only the extra key under
            // the hack.
            if (!supplyNameHack)
            {
                return new string[3] { shortNameLocID, "\n", extraNameLocID };
            }
            else return new string[1] { extraNameLocID };
        }

        public string GetGameShortLocID()
        {
            if (!supplyNameHack)
            {
                return shortNameLocID;
            }
            else
            {
                return extraNameLocID;
            }
        }

        public string[] GetGameLongLocIDs()
        {
            string longname = longNameLocID;
            // An empty or null extra key gives just the long key. Otherwise the result is long
            // key, space, extra key.
            if (StringExtensions.IsNullOrEmpty(extraNameLocID))
            {
                return new string[1] { longname };
            }
            else
                return new string[3] { longname, " ", extraNameLocID };
        }
    } 
}
