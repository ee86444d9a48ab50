using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using sc = meldefen.Regiments.StackCallsignGenerator.eCoyPattern;
using meldefen.Localization;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace meldefen.Regiments
{
    /// <summary>
    /// This class holds stuff like platoon and tac aid lists, callsigns, costs and the voice report value.
    /// </summary>
    [CreateAssetMenu(menuName = "Gameplay/RegimentParameters")]
    public class TaskForceParameters : ScriptableObject
    {
        public const int MaxPlatoonsCount = 24, MaxTacAidsCount = 5;
        // localization
        private const string Prefix = "LS_Reg_", namePostFix = "_Name", parentPostFix = "_Parent", callsignPostFix = "_Callsign", typePrefix = "LS_Reg_TFType_", typeDescPrefix = "LS_Reg_TFDesc_";
        public string nameLocID => Prefix + coreLocID + namePostFix;
        public string parentLocID => overrideParent ? overrideParentLocID : Prefix + coreLocID + parentPostFix; // used by inspector
        public string callSignLocID => Prefix + coreLocID + callsignPostFix;
        // Loc ID setup
        public string coreLocID;
        public bool overrideParent;
        public string overrideParentLocID;
        public StackCallsignGenerator.eCoyPattern callsignPattern;
        [SerializeField]
        protected string typeLocID;
        public string displayName => LocalizationManager.GetString(nameLocID);
        public string callSign => LocalizationManager.GetString(callSignLocID);
        public string type => LocalizationManager.GetString(typePrefix + typeLocID);
        public string typeDesc => LocalizationManager.GetString(typeDescLocID);
        public string typeDescLocID => typeDescPrefix + typeLocID;
        public string tfTypeLocID => typePrefix + typeLocID;

        public TaskForceParameters upgradeTF;
        public int OP_price;
        //UI
        public Sprite nationalLogo;
        public Sprite logo, typeLogo;
        //report voice reaction nationality
        public eVoiceReportNationality voiceReportNationality;

        public bool overrideCamoNDecals;
        public CamoParameters camoParams;
        public DecalParameters decalParams;

        //crew extras
        public Regiments.Dismounts.Rigging.BoidVisualRig vehCrewBoidRig;
        public Regiments.Dismounts.Rigging.BoidVisualRig nbc_vehCrewBoidRig;

        //TF Type
        public eTFType TFType;
        private bool isMB { get => TFType == eTFType.MainBody; }

        private string TotalPltPrice
        {
            get
            {
                if (pltArticles == null) return "Total Price: ---";
                if (pltArticles.Count == 0) return "Total Price: ---";
                return "Total Value: " + TotalValue.ToString() + "\nTotal Price:" + TotalPrice.ToString();
            }
        }
        //for UI
        public int TotalValue { get => pltArticles.Where((psi) => psi.platoonParameters != null).Sum((psi) => psi.platoonParameters.price); }
        public int TotalPrice { get => pltArticles.Where((psi) => psi.platoonParameters != null).Sum((psi) => psi.price); }

        #region pltTacAid
        public List<PlatoonArticle> pltArticles;
        public List<TacAidArticle> tacAidArticles;

        private bool CheckMaxPlatoonsCount(List<PlatoonArticle> items) { return items.Count <= MaxPlatoonsCount; }
        private bool CheckMaxTacAidsCount(List<TacAidArticle> items) { return items.Count <= MaxTacAidsCount; }
        #endregion

        private bool IsMainBody { get => TFType == eTFType.MainBody; }
        private void PrepForOp()
        {

#pragma warning disable IDE0029
            pltArticles.ForEach((pa) => pa.useCampaignPrices = true);
            pltArticles.ForEach((pa) => pa.isLimitedStack = true);
#pragma warning restore IDE0029

        }

        private string GetInspectorInfoString()
        {
            return LocalizationManager.GetString(nameLocID, "\n", callSignLocID, "\n", parentLocID);
        }
    }
}
