/*
 * Shows a task force's upgrade chain in three slots, with the most upgraded form first. Show fills
 * the slots and sets shouldShow. Update then shows or hides the panel each frame and keeps it
 * hidden while the platoon tooltip is visible. The public Hide clears shouldShow and raises
 * OnHide.
 */
using System;
using System.Collections.Generic;

using meldefen.Regiments.GUI.PlayerGUI.Regiment;

using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.Tooltips
{

public class UpgradePathTooltip : TooltipBase
{
    private static SceneSingletonAccessor<UpgradePathTooltip> ia = new SceneSingletonAccessor<UpgradePathTooltip>();

    public static UpgradePathTooltip active => ia.instance;

    public List<UpgradePathTFItem> upgradePathTFItems;

    public Localization.L10NTextReplacer tfName;

    public Localization.L10NTextReplacer tfParent;

    public Image natBkgImage;

    private bool shouldShow;


    public event Action OnShow;

    public event Action OnHide;

    protected override void Update()
    {
        base.Update();

        // Calling base.Hide here leaves shouldShow set and raises no OnHide, so the panel comes
        // back once the platoon tooltip closes.
        if( !shouldShow || PlatoonTooltip.active.isShown )
        {
            base.Hide();
            return;
        }

        base.Show();
    }

    public void Show( TaskForceParameters tfParams, TaskForceParameters mainBodyParams )
    {
        Show();
        shouldShow = true;

        tfName.SetID( "LS_TaskForce", "\n '", tfParams.nameLocID, "'" );
        tfParent.SetID( tfParams.overrideParent ? tfParams.overrideParentLocID : mainBodyParams.nameLocID );

        natBkgImage.sprite = tfParams.nationalLogo;

        // Example: if the task force's upgradeTF is A and A has no further upgrade, slot 0 gets A
        // with 2, slot 1 gets the task force with 1, and slot 2 is emptied. Upgrades more than two
        // steps up are not shown.
        if( tfParams.upgradeTF == null )
        {
            upgradePathTFItems[0].SetItem( tfParams, 1 );
            upgradePathTFItems[1].SetItem( null, 0 );
            upgradePathTFItems[2].SetItem( null, 0 );
        }
        else if( tfParams.upgradeTF.upgradeTF == null )
        {
            upgradePathTFItems[0].SetItem( tfParams.upgradeTF, 2 );
            upgradePathTFItems[1].SetItem( tfParams, 1 );
            upgradePathTFItems[2].SetItem( null, 0 );
        }
        else
        {
            upgradePathTFItems[0].SetItem( tfParams.upgradeTF.upgradeTF, 3 );
            upgradePathTFItems[1].SetItem( tfParams.upgradeTF, 2 );
            upgradePathTFItems[2].SetItem( tfParams, 1 );
        }

        OnShow?.Invoke();
    }

    public override void Hide()
    {
        base.Hide();

        shouldShow = false;

        OnHide?.Invoke();
    }

    protected override void MovePanelToCursor()
    {

    }
}

}
