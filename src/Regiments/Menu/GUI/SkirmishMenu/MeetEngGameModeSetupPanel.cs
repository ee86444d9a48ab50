/*
 * Builds the setup panel for the meeting engagement mode: the common options, static-defender and
 * zone-switch options, and four commander slots per side. Awake must create all slots before
 * MapChangeHandler runs, because that handler addresses slots by fixed positions in allSlots. The
 * panel is ready to start only when the base checks pass and at least one AI commander faces the
 * player's side. When IS_DEMO is set, the time limit is preset and hint objects are attached to
 * each option.
 */
namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
    using meldefen.Regiments.SceneManagement;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class MeetEngGameModeSetupPanel : GameModeSetupPanelBase
    {
        [SerializeField]
        private Transform blueParent;
        [SerializeField]
        private Transform redParent;
        public GameObject demoHint;
        public GameObject demoHint_NoText;

        protected override void Awake()
        {
            base.Awake();
            this.optionsParent.ClearChildren();
            base.CreateCommonOptions();
            // The default, 0, is LS_Yes, and MeetEngGameModeSetupParser reads index 0 as static
            // defenders present.
            this.staticDefOption = base.CreateOptions(this.optionsParent, "LS_GM_StaticDefendersPresent", new List<string> { "LS_Yes", "LS_No" }, 0);
            // The default, 2, is LS_Standard. The parser turns this index into a multiplier.
            this.zoneSwitchOption = base.CreateOptions(this.optionsParent, "LS_GM_ZoneSwitchSpeed", new List<string> { "LS_None", "LS_Slower", "LS_Standard", "LS_Faster" }, 2);
            this.blueParent.ClearChildren();
            this.redParent.ClearChildren();
            // The order is fixed: positions 0 to 3 are Blue 1 to 4 and positions 4 to 7 are Red 1
            // to 4, and MapChangeHandler depends on this. Blue 1 starts as the player and Red 1 as
            // an AI, so the player faces an enemy from the start.
            base.allSlots = new List<CmdrSlot>();
            base.allSlots.Add(this.CreateSlotItem(eSides.Blue, 1, eCommanderSlotType.Player, eCoalitions.NATO));
            base.allSlots.Add(this.CreateSlotItem(eSides.Blue, 2, eCommanderSlotType.Closed, eCoalitions.NATO));
            base.allSlots.Add(this.CreateSlotItem(eSides.Blue, 3, eCommanderSlotType.Closed, eCoalitions.NATO));
            base.allSlots.Add(this.CreateSlotItem(eSides.Blue, 4, eCommanderSlotType.Closed, eCoalitions.NATO));
            base.allSlots.Add(this.CreateSlotItem(eSides.Red, 1, eCommanderSlotType.AI_Medium, eCoalitions.WARPAC));
            base.allSlots.Add(this.CreateSlotItem(eSides.Red, 2, eCommanderSlotType.Closed, eCoalitions.WARPAC));
            base.allSlots.Add(this.CreateSlotItem(eSides.Red, 3, eCommanderSlotType.Closed, eCoalitions.WARPAC));
            base.allSlots.Add(this.CreateSlotItem(eSides.Red, 4, eCommanderSlotType.Closed, eCoalitions.WARPAC));
            base.JerkOptions();
            if (GLOBALOVERRIDES.IS_DEMO)
            {
                // The time limit is preset to its second choice, and each hint object is
                // instantiated as a child of its option.
                base.timeLimitOptions.SetIndex(1);
                UnityEngine.Object.Instantiate<GameObject>(this.demoHint, base.timeLimitOptions.transform);
                UnityEngine.Object.Instantiate<GameObject>(this.demoHint_NoText, base.vpLimitOptions.transform);
                UnityEngine.Object.Instantiate<GameObject>(this.demoHint_NoText, base.startingPointsOption.transform);
                UnityEngine.Object.Instantiate<GameObject>(this.demoHint_NoText, base.incomeOption.transform);
                UnityEngine.Object.Instantiate<GameObject>(this.demoHint_NoText, base.refitOption.transform);
                UnityEngine.Object.Instantiate<GameObject>(this.demoHint_NoText, base.taskForceOption.transform);
                UnityEngine.Object.Instantiate<GameObject>(this.demoHint_NoText, this.staticDefOption.transform);
                UnityEngine.Object.Instantiate<GameObject>(this.demoHint_NoText, this.zoneSwitchOption.transform);
            }
        }

        protected virtual CmdrSlot CreateSlotItem(eSides side, int id, eCommanderSlotType slotVal, eCoalitions coalition)
        {
            // Any side other than Red goes under blueParent.
            Transform parent = (side == eSides.Red) ? this.redParent : this.blueParent;
            return base.CreateSlotItem(side, id, slotVal, coalition, parent);
        }

        protected override void MapChangeHandler(MapDescriptor mapDesc)
        {
            // Every map shows two slots per side: positions 0, 1, 4 and 5 are enabled, and
            // positions 2, 3, 6 and 7 are hidden. mapDesc is not read.
            for (int i = 0; i < 2; i++)
            {
                base.allSlots[i].gameObject.SetActive(true);
                base.allSlots[i + 4].gameObject.SetActive(true);
            }
            for (int j = 2; j < 4; j++)
            {
                base.allSlots[j].gameObject.SetActive(false);
                base.allSlots[j + 4].gameObject.SetActive(false);
            }
        }

        protected virtual bool CheckForEnemies()
        {
            // The slots come from the currently selected mode's panel, not from this instance.
            // Hidden slots are still in the list, so their slot types count.
            List<CmdrSlot> allSlots = GameModeSelectionPanel.active.selectedGMData.panel.allSlots;
            eSides plrSide = allSlots.Find(s => (s.slotType == eCommanderSlotType.Player)).side;
            // Returns true when any Easy, Medium or Hard AI sits on the side opposite the first
            // Player slot found.
            return allSlots.Exists(s => 
                ((s.slotType == eCommanderSlotType.AI_Easy || s.slotType == eCommanderSlotType.AI_Medium || s.slotType == eCommanderSlotType.AI_Hard) && s.side == plrSide.GetOppositeSide())
            );
        }

        public override bool IsReadyToStart()
        {
            return base.IsReadyToStart() && this.CheckForEnemies();
        }

        public OptionsController staticDefOption { get; protected set; }

        public OptionsController zoneSwitchOption { get; protected set; }
    }
}
