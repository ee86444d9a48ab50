/*
 * Switches the selected group's mode. During deployment every platoon instantly takes the single
 * target mode that ChangeModeOrder picks for the group; otherwise a mode change order is issued
 * with the additive flag.
 */
namespace meldefen.Regiments.UserActions
{
  public class ChangeModeUserAction : UserAction
  {
    private static SceneSingletonAccessor<ChangeModeUserAction> _instance = new SceneSingletonAccessor<ChangeModeUserAction>(false);
    public static ChangeModeUserAction instance => _instance.instance;

    public void ChangeSelectedGroupMode()
    {
      if (!hasGroupSelected || inputState.isInputDisabled)
        return;
      if (inputState.isInDeployment)
      {
        ePltMode targetMode = ChangeModeOrder.GetTargetMode(selection.list);
        this.selection.list.ForEach(plt => plt.mode.InstantSwitchTo(targetMode));
      }
      else
        new ChangeModeOrder(selection.list, isAdditive).Issue();
    }
  }
}
