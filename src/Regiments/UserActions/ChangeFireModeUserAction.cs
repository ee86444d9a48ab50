/*
 * Issues a fire mode change order for the whole selected group, and does nothing when no group is
 * selected or input is disabled.
 */
namespace meldefen.Regiments.UserActions
{
  public class ChangeFireModeUserAction : UserAction
  {
    private static SceneSingletonAccessor<ChangeFireModeUserAction> _instance = new SceneSingletonAccessor<ChangeFireModeUserAction>(false);
    public static ChangeFireModeUserAction instance => _instance.instance;

    public void ChangeSelectedGroupMode()
    {
      if (!hasGroupSelected || inputState.isInputDisabled)
        return;
      new ChangeFireModeOrder(selection.list).Issue();
    }
  }
}
