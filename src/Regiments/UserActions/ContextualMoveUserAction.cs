/*
 * Move action that runs only while it holds the input context, registering itself with the input
 * state controller on Start. Receiving context resets the drag start and end to the cursor, so a
 * new drag begins with zero length. The cancel button returns the move to Idle and pops the
 * action.
 */
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
  public class ContextualMoveUserAction : MoveUserAction, IContextualUserAction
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
      this.terrainStartPosition = CursorData.active.terrainPosition;
      this.terrainEndPosition = CursorData.active.terrainPosition;
    }

    protected override void AbortAction()
    {
      this.moveState = eMoveState.Idle;
      inputState.PopCUA(this);
    }

    protected override void MoveStateUpdate()
    {
      if (!this.hasContext)
        return;
      // Cancel is checked before the base update, so the frame that cancels does no move work.
      if (Input.GetMouseButtonUp(CancelMBID))
      {
        AbortAction();
      }
      else
      {
        base.MoveStateUpdate();
      }
    }

    public virtual bool SatisfiesEnterCondition()
    {
      return this.hasGroupSelected;
    }

    public virtual bool SatisfiesExitCondition()
    {
      return !this.hasGroupSelected || !this.hasContext;
    }

    protected override bool ActivationCondition()
    {
      return Input.GetMouseButtonDown(ConfirmMBID) && this.hasContext && CursorData.active.isInPlayField;
    }
  }
}
