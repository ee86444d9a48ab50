/*
 * Main regiment manager panel for one phase. It shows a header with the regiment's identity, taken
 * from the first bought task force, plus the main task force item and three further task force
 * slots. It also switches between the manager, shop, event card and operation log views. Awake
 * builds the three slot items from a prefab, and Init fills the header and all items. Each
 * PhaseSaveChanged clears the items and re-initializes them from RegimentManager's current phase
 * save. Every clear also resets the view to Manager.
 */
using meldefen.Fadeables;
using meldefen.Localization;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.PlayerGUI.Regiment;
using meldefen.Regiments.SaveStates;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class RegimentManagerPanel : MonoBehaviour
    {
        /* static vars & props. */
        private static SingletonAccessor<RegimentManagerPanel> ia = new SingletonAccessor<RegimentManagerPanel>();
        public static RegimentManagerPanel active { get { return RegimentManagerPanel.ia.instance; } }

        /* enums */
        public enum eViewState{ Manager, Shop, Events, OpLog }

        /* properties */
        public eViewState viewState { get; protected set; }

        /* unity inspector vars */
        public GameObject regManTFPrefab;
        [Space(10)]
        public IndependentFadeableCanvasGroup managerIfcg;
        public IndependentFadeableCanvasGroup shopIfcg;
        public IndependentFadeableCanvasGroup eventCardsIfcg;
        [Space(10)]
        public L10NTextReplacer headerRegName;
        public L10NTextReplacer managerQuestionLine;
        public RegManangerOPCounter opCounter;
        public RegManagerPhaseCounter phaseCounter;
        public Image typeIcon;
        public Image regIcon;
        public Image regIconShadow;
        public Image natIcon;
        public Image difficultyIcon;
        public TextMeshProUGUI iconNumber;
        public TextMeshProUGUI sizeIcon;
        public Transform managerTFLayout;
        [Space(10)]
        public RegManagerMainTaskForceItem mainTFItem;
        [HideInInspector]
        public List<RegManagerTaskForceItem> tfItems;

        /* operational functions */
        private void Awake()
        {
            this.viewState = eViewState.Manager;
            this.tfItems = new List<RegManagerTaskForceItem>();
            // init variable length portion here
            var parent = this.managerTFLayout;
            // Drops design-time placeholders so the layout holds only the generated items.
            parent.ClearChildren();
            // Runs for i = 1, 2, 3, creating three slot items in layout order.
            for (int i = 1; i < 4; i++)
            {
                var tfItem = WPUtils.InstantiateUI(this.regManTFPrefab, parent, true).GetComponent<RegManagerTaskForceItem>();
                this.tfItems.Add(tfItem);
            }
        }
        private void OnEnable()
        {
            RegimentManager.active.PhaseSaveChanged += this.PhaseSaveChangedHandler;
        }
        private void OnDisable()
        {
            RegimentManager.active.PhaseSaveChanged -= this.PhaseSaveChangedHandler;
        }
        public void Init(WarfareSaveSlotRecord slotRecord, PhaseSaveState phaseSave, int phaseID)
        {
            this.Clear();
            // get header data from main task force
            var tfParams = GUIDManager.GuidToSO<TaskForceParameters>(phaseSave.playerSave.boughtTFs[0]);
            this.headerRegName.SetID(tfParams.nameLocID);
            this.iconNumber.text = slotRecord.campDesc.iconDescString;
            this.sizeIcon.text = WPUtils.FormationSizeToString(slotRecord.campDesc.plrFormationSize);
            this.typeIcon.sprite = tfParams.typeLogo;
            this.regIcon.sprite = tfParams.logo;
            this.regIconShadow.sprite = tfParams.logo;
            this.natIcon.sprite = tfParams.nationalLogo;
            this.difficultyIcon.sprite = GlobalIcons.active.GetDifficultySprite(slotRecord.campSaveState.difficulty);

            this.opCounter.Init(phaseSave);
            this.phaseCounter.Init(slotRecord, phaseSave, phaseID);
            this.mainTFItem.Init(phaseSave, 0);
            // tfItems[i-1] shows task force index i, matching the offset used in UpdateItems.
            for (int i = 1; i < 4; i++)
            {
                this.tfItems[i-1].Init(phaseSave, i);
            }
            // The first phase gets one quote and every later phase the other.
            this.managerQuestionLine.SetID(phaseID == 0 ? "LS_WF_RegMan_Quote_1" : "LS_WF_RegMan_Quote_2");
        }
        private void PhaseSaveChangedHandler()
        {
            this.UpdateItems();
        }
        public void UpdateItems()
        {
            // Because Clear switches to the Manager view, any phase-save change, such as a shop
            // purchase, returns the panel to the manager view.
            this.Clear();
            var phaseSave = RegimentManager.active.phaseSave;
            this.mainTFItem.Init(phaseSave, 0);
            for (int i = 0; i < this.tfItems.Count; i++)
            {
                // Item i shows task force index i + 1, since index 0 belongs to mainTFItem.
                this.tfItems[i].Init(phaseSave, i+1);
            }
        }
        private void Clear()
        {
            this.mainTFItem.Clear();
            this.tfItems.ForEach(tf => tf.Clear());
            this.SetView(RegimentManagerPanel.eViewState.Manager);
        }
        public void SetView(eViewState viewState)
        {
            this.viewState = viewState;
            // Each view fades the canvas groups over 0.15 s. OpLog fades all three groups out and
            // shows the log display, and any unlisted state is treated as Events.
            switch (viewState)
            {
                case eViewState.Manager:
                    this.managerIfcg.FadeIn(0.15f);
                    this.shopIfcg.FadeOut(0.15f);
                    this.eventCardsIfcg.FadeOut(0.15f);
                    OpLogMessageDisplay.active.Hide();
                    break;
                case eViewState.Shop:
                    this.managerIfcg.FadeOut(0.15f);
                    this.shopIfcg.FadeIn(0.15f);
                    this.eventCardsIfcg.FadeOut(0.15f);
                    OpLogMessageDisplay.active.Hide();
                    break;
                case eViewState.OpLog:
                    this.managerIfcg.FadeOut(0.15f);
                    this.shopIfcg.FadeOut(0.15f);
                    this.eventCardsIfcg.FadeOut(0.15f);
                    OpLogMessageDisplay.active.Show();
                    break;
                case eViewState.Events:
                default:
                    this.managerIfcg.FadeOut(0.15f);
                    this.shopIfcg.FadeOut(0.15f);
                    this.eventCardsIfcg.FadeIn(0.15f);
                    OpLogMessageDisplay.active.Hide();
                    break;
            }
        }
    }
}
