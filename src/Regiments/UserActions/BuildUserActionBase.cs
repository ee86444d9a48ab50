/*
 * Shared state machine for build actions. Receiving context puts the action in Placing, losing it
 * returns it to Inactive, and subclasses move between Placing and Refining. The action can only be
 * entered during deployment and exits when deployment ends or context is lost.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
  public abstract class BuildUserActionBase : ContextualUserAction
  {
    public enum ePlaceState
    {
      Inactive,
      Placing,
      Refining,
    }

    public Vector3 placePosition { get; protected set; }

    public Vector3 refinePosition { get; protected set; }

    public Quaternion currentRot { get; protected set; }

    public ePlaceState state;

    protected List<Matrix4x4> siteHits;

    protected abstract int price { get; }

    protected override void Awake()
    {
      base.Awake();
      this.siteHits = new List<Matrix4x4>(1000);
    }

    public override bool SatisfiesEnterCondition()
    {
      return inputState.isInDeployment;
    }

    public override bool SatisfiesExitCondition()
    {
      return !inputState.isInDeployment || !this.hasContext;
    }

    public override void OnReceivedContext()
    {
      base.OnReceivedContext();
      this.state = ePlaceState.Placing;
    }

    public override void OnLostContext()
    {
      base.OnLostContext();
      this.state = ePlaceState.Inactive;
    }

    protected bool IsOverPlayfield()
    {
      return CursorData.active.isInPlayField;
    }

    public virtual bool CanPlaceSite()
    {
      // Placing a site needs the cursor over the playfield, enough engineering points for one
      // price, and a valid build place under the cursor.
      return IsOverPlayfield() && GameQueries.activePlayer.engPoints.currentEPs >= price && DeployUtils.IsValidBuildPlace(CursorData.active.terrainPosition);
    }
  }
}
