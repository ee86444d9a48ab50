/*
 * Cancels what the selected group is doing by issuing a cancel order for the whole selection, then
 * drops the current input context; with no group selected it does nothing.
 */
namespace meldefen.Regiments.UserActions
{
  public class CancelAllActionsUserAction : UserAction
  {
    private static SceneSingletonAccessor<CancelAllActionsUserAction> _instance = new SceneSingletonAccessor<CancelAllActionsUserAction>(false);
    public static CancelAllActionsUserAction instance => _instance.instance;

    public void CancelSelectedGroupActions()
    {
      if (!this.hasGroupSelected)
        return;
      new CancelOrder(this.selection.list).Issue();
      this.inputState.RemoveCurrentContext();
    }
  }
}
