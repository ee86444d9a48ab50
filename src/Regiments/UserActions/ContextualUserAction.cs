/*
 * Base for user actions that hold the input context in turn. Each registers with the input state
 * controller on Start, and hasContext follows OnReceivedContext and OnLostContext. By default it
 * needs a selected group and enabled input to enter, and it exits when either is lost or the
 * context goes.
 */
namespace meldefen.Regiments.UserActions
{
  public abstract class ContextualUserAction : UserAction, IContextualUserAction
  {
    public virtual bool hasContext { get; protected set; }

    protected override void Start()
    {
      base.Start();
      inputState.RegisterCUA(this);
    }

    public virtual void OnLostContext()
    {
      this.hasContext = false;
    }

    public virtual void OnReceivedContext()
    {
      this.hasContext = true;
    }

    public virtual bool SatisfiesEnterCondition()
    {
      return this.hasGroupSelected && !inputState.isInputDisabled;
    }

    public virtual bool SatisfiesExitCondition()
    {
      return !this.hasGroupSelected || !this.hasContext || inputState.isInputDisabled;
    }
  }
}
