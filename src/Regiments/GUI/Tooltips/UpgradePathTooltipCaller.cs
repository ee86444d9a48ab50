/*
 * Hover caller that holds the task-force and main-body parameters set by SetItem. ShowPopUp passes
 * them to the upgrade-path tooltip unless no task force is set. HidePopUp hides that tooltip when
 * one exists in the scene.
 */
namespace meldefen.Regiments.GUI.Tooltips
{

public class UpgradePathTooltipCaller : TooltipCallerBase
{
    private TaskForceParameters tfParams;

    private TaskForceParameters mainBodyParams;

    public void SetItem( TaskForceParameters tfParams, TaskForceParameters mainBodyParams )
    {
        this.tfParams = tfParams;
        this.mainBodyParams = mainBodyParams;
    }

    public void Clear()
    {
        this.tfParams = null;
        this.mainBodyParams = null;
    }

    public override void ShowPopUp()
    {
        if( this.tfParams == null )
            return;

        UpgradePathTooltip.active.Show( this.tfParams, this.mainBodyParams );
    }

    public override void HidePopUp()
    {
        if( UpgradePathTooltip.active == null )
            return;

        UpgradePathTooltip.active.Hide();
    }
}
}
