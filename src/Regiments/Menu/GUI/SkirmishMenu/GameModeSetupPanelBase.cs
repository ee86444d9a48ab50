/*
 * Base for a game mode's setup panel. It builds option dropdowns and commander slots from prefabs,
 * keeps the list of slots and exposes the chosen values for a parser to read. A subclass such as
 * DevModeSetupPanel builds its options and slots in its Awake after base.Awake, which subscribes
 * to map changes that the subclass must handle; OnDestroy removes those subscriptions. Each slot
 * change passes through SlotValueChangeHandler, which demotes any other Player slot and then
 * raises SlotsValuesChanged. The label order of the common options is matched index by index by
 * the parser's multiplier tables.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.GameModes;
using System;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
    public abstract class GameModeSetupPanelBase : MonoBehaviour
    {
        [SerializeField] protected GameObject cmdrSlotPrefab;
        [SerializeField] protected GameObject optionsPrefab;
        [SerializeField] protected GameObject optionswSpritesPrefab;
        [SerializeField] protected GameObject floatPrefab;
        [SerializeField] protected GameObject vpThreshPrefab;

        /// <summary>
        /// Each controller stays null when its create flag is false, and the matching timeLimit or
        /// vpLimit property must not be read then.
        /// </summary>
        protected OptionsController timeLimitOptions;
        protected OptionsController vpLimitOptions;
        [SerializeField] protected Transform optionsParent;

        public List<CmdrSlot> allSlots { get; protected set; }
        /// <summary>
        /// Parses the selected option's value. The options are the GetTimeLimits numbers as text,
        /// so the default index 1 yields 30.
        /// </summary>
        public int timeLimit { get => int.Parse(timeLimitOptions.GetValue()); }
        /// <summary>
        /// Works like timeLimit but on the VP options, where the default index 1 yields 1000.
        /// </summary>
        public int vpLimit { get => int.Parse(vpLimitOptions.GetValue()); }

        public OptionsController startingPointsOption { get; protected set; }
        public OptionsController incomeOption { get; protected set; }
        public OptionsController refitOption { get; protected set; }
        public OptionsController taskForceOption { get; protected set; }
        public event Action SlotsValuesChanged;

        /// <summary>
        /// A subclass can turn off the time or VP limit option, or supply other values through the
        /// Get methods.
        /// </summary>
        protected virtual bool createTimeLimits => true;
        protected virtual List<int> GetTimeLimits()
        {
            return new List<int> { 20, 30, 40, 60 };
        }

        protected virtual bool createVPLimits => true;
        protected virtual List<int> GetVPLimits()
        {
            return new List<int> { 750, 1000, 1500, 3000 };
        }


        protected virtual void Awake()
        {
            // Reads MapSelectionPanel.active during Awake, so that panel must already be set.
            MapSelectionPanel.active.OnMapChanged += MapChangeHandler;
        }

        protected abstract void MapChangeHandler(MapDescriptor mapDesc);

        protected virtual void CreateCommonOptions()
        {
            // Every common option starts at index 1, its second entry.
            if (createTimeLimits)
            {
                timeLimitOptions = CreateOptions(optionsParent, "LS_GM_TimeLimit",
                    GetTimeLimits().Select(tl => tl.ToString()).ToList(), 1);
            }
            if(createVPLimits)
            {
                vpLimitOptions = CreateOptions(optionsParent, "LS_VictoryPoints",
                    GetVPLimits().Select(tl => tl.ToString()).ToList(), 1);
            }
            // The label order must match GetIncomeModifiers in the parser: index 0 here is 70 %,
            // which becomes 0.7 there, and index 3 is 175 %, which becomes 1.75.
            startingPointsOption = CreateOptions(optionsParent, "LS_DeploymentPoints",
                new List<string> { "70 %", "100 %", "150 %", "175 %" }, 1);

            incomeOption = CreateOptions(optionsParent, "LS_GM_IncomeMod",
                new List<string> { "66 %", "100 %", "125 %", "150 %" }, 1);

            refitOption = CreateOptions(optionsParent, "LS_GM_RefitMod",
                new List<string> { "66 %", "100 %", "125 %", "150 %" }, 1);

            // The parser casts the selected index straight to IncomeModifiers.eTFGainMode.
            taskForceOption = CreateOptions(optionsParent, "LS_TaskForces", new List<string> { "LS_Slower", "LS_Standard", "LS_Faster", "LS_Immediate" }, 1);
        }

        protected virtual void OnDestroy()
        {
            // Both guards let OnDestroy run when the map panel is gone or no slot list was built.
            if (NullChecks.isNotNull(MapSelectionPanel.active))
            {
                MapSelectionPanel.active.OnMapChanged -= MapChangeHandler;
            }
            if (NullChecks.isNotNull(allSlots))
            {
                allSlots.ForEach(delegate (CmdrSlot s) { s.ValueChanged -= SlotValueChangeHandler; });
            }
        }

        public virtual bool IsReadyToStart()
        {
            // This check runs first, so the demo branch's Find always gets a Player slot from the
            // same list. Both read the currently selected game mode panel, not necessarily this
            // one.
            if (!CheckForPlayer()) { return false; }

            if (GLOBALOVERRIDES.IS_DEMO)
            {
                //Check the player plays NATO
                var theOneCommander = GameModeSelectionPanel.active.selectedGMData.panel.allSlots.Find(delegate (CmdrSlot s) { return s.slotType == eCommanderSlotType.Player; });
                if (theOneCommander.coalition != eCoalitions.NATO) { return false; }

                //Check for the demo regs in place
                if (theOneCommander.forceSetup != GLOBALOVERRIDES.active.demoRegs) { return false; }
            }

            return true;
        }

        protected virtual bool CheckForPlayer()
        {
            return GameModeSelectionPanel.active.selectedGMData.panel.allSlots.Exists(delegate (CmdrSlot s) { return s.slotType == eCommanderSlotType.Player; });
        }

        /// <summary>
        /// Builds an options dropdown whose labels and sprites come from each preset, in list
        /// order.
        /// </summary>
        protected virtual OptionsController CreatePresetForceOptions(Transform parent, string locID, List<PresetForceSetup> forceSetups, int initVal = 0)
        {
            var locIDs = forceSetups.Select(fs => fs.locID).ToList();
            var sprites = forceSetups.Select(fs => fs.sprite).ToList();

            return CreateOptions(parent, locID, locIDs, sprites, initVal);
        }

        /// <summary>
        /// Four difficulty labels. The dropdown starts at index 1, LS_GM_Diff_Easy.
        /// </summary>
        protected virtual OptionsController CreateDifficultyOptions(Transform parent)
        {
            var locIDs = new List<string>()
            {
                "LS_GM_Diff_VEasy",
                "LS_GM_Diff_Easy",
                "LS_GM_Diff_Medium",
                "LS_GM_Diff_Hard"
            };

            return CreateOptions(parent, "LS_GM_Difficulty", locIDs, 1);
        }

        protected virtual OptionsController CreateOptions(Transform parent, string labelName, List<string> locIDs, int initVal = 0)
        {
            return CreateOptions(parent, labelName, locIDs, null, initVal);
        }

        protected virtual OptionsController CreateOptions(Transform parent, string labelName, List<string> locIDs, List<Sprite> sprites, int initVal = 0)
        {
            // A null or empty sprite list picks the plain prefab; otherwise the prefab with
            // sprites is used.
            OptionsController opInst = WPUtils.Instantiate(sprites.IsNullOrEmpty() ? optionsPrefab : optionswSpritesPrefab, parent, false).GetComponent<OptionsController>();

            opInst.Init(labelName, locIDs, sprites, initVal);
            return opInst;
        }

        protected virtual CmdrSlot CreateSlotItem(eSides side, int id, eCommanderSlotType slotVal, eCoalitions coalition, Transform parent)
        {
            // Init runs before the handler is attached, so the slot's own initial notification
            // does not reach SlotValueChangeHandler.
            var slot = WPUtils.Instantiate(cmdrSlotPrefab, parent, false).GetComponent<CmdrSlot>();
            slot.Init(id, side, slotVal, coalition);
            slot.ValueChanged += SlotValueChangeHandler;
            return slot;
        }

        protected virtual VPThresholdController CreateVPThreshold(Transform parent)
        {
            var thresholdInst = WPUtils.Instantiate(vpThreshPrefab, parent, false).GetComponentInChildren<VPThresholdController>();
            thresholdInst.Init(1500, .9f, .7f, .6f);

            return thresholdInst;
        }

        /// <summary>
        /// Example: slot 1 is Player and slot 3 is set to Player. Slot 1 gets
        /// ChangeType(AI_Medium), whose own notification re-enters this handler with a non-Player
        /// slot and raises SlotsValuesChanged; then the outer call raises it again. Listeners can
        /// therefore see several events for one user change.
        /// </summary>
        protected virtual void SlotValueChangeHandler(CmdrSlot changedSlot)
        {
            if (changedSlot.slotType == eCommanderSlotType.Player) //Player type is unique, only one player per game
            {
                //Disable any other human player slot(s)
                //Do it for all slots because you can change the type between blue and foreign
                foreach (CmdrSlot cmd in allSlots)
                {
                    if (cmd == changedSlot) { continue; }
                    if (cmd.slotType == eCommanderSlotType.Player)
                    {
                        cmd.ChangeType(eCommanderSlotType.AI_Medium);
                    }
                }
            }

            SlotsValuesChanged?.Invoke();
        }

        protected void JerkOptions()
        {
            // Turning the layout group off and on marks it for rebuild, so newly instantiated
            // options get laid out.
            UIBehaviour jerker = optionsParent.GetComponent<HorizontalOrVerticalLayoutGroup>();
            jerker.enabled = false;
            jerker.enabled = true;
        }

    }

}
