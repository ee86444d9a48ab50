/*
 * Setup panel for the development mode. On Awake it rebuilds the common options and a single slot,
 * a blue NATO Player with id 1, then forces the options layout to refresh. Map changes have no
 * effect on this panel.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.SceneManagement;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
    public class DevModeSetupPanel : GameModeSetupPanelBase
    {
        [SerializeField] private Transform slotsTransform;


        protected override void Awake()
        {
            base.Awake();

            optionsParent.ClearChildren();
            CreateCommonOptions();

            slotsTransform.ClearChildren();
            // Must exist before any slot raises ValueChanged, since the base handler walks this
            // list.
            allSlots = new List<CmdrSlot>();

            allSlots.Add(CreateSlotItem(eSides.Blue, 1, eCommanderSlotType.Player, eCoalitions.NATO, slotsTransform));

            JerkOptions();
        }

        protected override void MapChangeHandler(MapDescriptor mapDesc)
        {
        }
    }
}
