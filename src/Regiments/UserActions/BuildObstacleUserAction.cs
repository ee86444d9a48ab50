/*
 * Lets the player lay out mobility obstacles during deployment at one engineering point per site,
 * then builds them once input returns to Normal. In Placing, a left-click either removes planned
 * sites near the cursor or fixes an anchor and enters Refining. In Refining, UpdateDrawPositions
 * fills drawPositions with a preview row from the anchor toward the cursor, and another left-click
 * commits that row into placeSites. Right-click steps back from Refining to Placing, or ends the
 * action from Placing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
  public class BuildObstacleUserAction : BuildUserActionBase, IContextualUserAction
  {
    private static SceneSingletonAccessor<BuildObstacleUserAction> _instance = new SceneSingletonAccessor<BuildObstacleUserAction>(false);
    public static BuildObstacleUserAction active => _instance.instance;

    protected override int price => 1;

    public List<Matrix4x4> drawPositions { get; protected set; }

    private ObstacleParameters parameters;
    
    public List<Matrix4x4> placeSites { get; protected set; }

    protected override void Awake()
    {
      base.Awake();
      this.drawPositions = new List<Matrix4x4>(1000);
      this.placeSites = new List<Matrix4x4>(1000);
    }

    protected override void OnSceneSetUp()
    {
      base.OnSceneSetUp();
      inputState.StateChanged += InputStateChangedHandler;
      this.parameters = GameController.active.gmParams.obstacleParams;
    }

    protected void OnDisable()
    {
      inputState.StateChanged -= InputStateChangedHandler;
    }

    /// <summary>
    /// Runs once: the first switch to Normal constructs every planned site for the Blue side and
    /// then detaches the handler, so later switches build nothing again.
    /// </summary>
    protected void InputStateChangedHandler(InputStateController.eInputState newState)
    {
      if (newState != InputStateController.eInputState.Normal) return;
      this.ResolveBuildSites();
      inputState.StateChanged -= InputStateChangedHandler;
    }

    /// <summary>
    /// Refunds one price per planned site before clearing, returning all points spent on planned
    /// sites.
    /// </summary>
    public void Revert()
    {
      for (int index = 0; index < this.placeSites.Count; ++index)
        RefundPrice();
      this.placeSites.Clear();
    }

    protected void ResolveBuildSites()
    {
      for (int index = 0; index < this.placeSites.Count; ++index)
        MobilityObstacleFactory.Construct(this.placeSites[index], this.parameters, eSides.Blue);
    }

    protected override void SceneUpdate()
    {
      base.SceneUpdate();
      switch (this.state)
      {
        case ePlaceState.Placing:
          if (Input.GetMouseButtonDown(0))
          {
            if (HasSiteUnderCursor(out siteHits, parameters.radius))
            {
              RemoveSites(this.siteHits);
              break;
            }
            if (CanPlaceSite())
            {
              this.placePosition = CursorData.active.terrainPosition;
              this.currentRot = WPUtils.LookRotation(CursorData.active.terrainPosition - this.placePosition);
              this.state = ePlaceState.Refining;
              break;
            }
          }
          else if (Input.GetMouseButtonUp(1))
          {
            this.state = ePlaceState.Inactive;
            inputState.PopCUA(this);
            break;
          }
          break;
        case ePlaceState.Refining:
          if (Input.GetMouseButtonUp(1))
          {
            this.state = ePlaceState.Placing;
            this.drawPositions.Clear();
            break;
          }
          if (this.IsOverPlayfield())
          {
            this.refinePosition = CursorData.active.terrainPosition;
            // The extra 90 degrees about the vertical turns each obstacle's forward axis across
            // the dragged line instead of along it.
            this.currentRot = WPUtils.LookRotation(this.refinePosition - this.placePosition) * Quaternion.Euler(0.0f, 90f, 0.0f);
            this.UpdateDrawPositions();
            // A click only commits when the preview holds at least one valid site, and each
            // committed site pays its price through AddSite.
            if (this.drawPositions.Count > 0 && Input.GetMouseButtonDown(0))
            {
              drawPositions.ForEach(dp => AddSite(dp));
              this.state = ePlaceState.Placing;
              break;
            }
          }
          else
          {
            this.drawPositions.Clear();
            break;
          }
          break;
      }
    }

    /// <summary>
    /// Rebuilds the preview from scratch every frame. A drag no longer than the obstacle radius
    /// shows one site at the anchor. Otherwise regular points spaced at radius times the deploy gap
    /// modifier are taken along the segment, the last point is skipped, and each point that is a
    /// valid build place becomes a site with the current rotation.
    /// </summary>
    protected void UpdateDrawPositions()
    {
      this.drawPositions.Clear();
      if (placePosition.DistTo(refinePosition) <= parameters.radius)
      {
        TryAddDrawPos(this.placePosition);
        return;
      }
      var points = new MSegment(this.refinePosition, placePosition).AsMPath().GetRegularPoints(parameters.radius * DeployUtils.obstacleDeployGapMod);
      // For example, five regular points give four candidates, while a single point still gives
      // one candidate.
      for (int count = Mathf.Max(1, points.Count - 1), index = 0; index < count; ++index)
      {
        // Capping at the current engineering points keeps the preview within what can be paid at
        // one point per site. With 3 points, at most three sites are kept, and invalid points do
        // not count toward the cap.
        if (this.drawPositions.Count >= player.engPoints.currentEPs) 
          break;
        Vector3 pos = points[index];
        TryAddDrawPos(pos);
      }

      bool TryAddDrawPos(Vector3 pos)
      {
        if (!DeployUtils.IsValidBuildPlace(pos, true))
          return false;
        this.drawPositions.Add(Matrix4x4.TRS(pos, this.currentRot, Vector3.one));
        return true;
      }
    }

    protected virtual bool HasSiteUnderCursor(out List<Matrix4x4> obstacleHits, float radius)
    {
      Vector3 terrainPos = CursorData.active.terrainPosition;
      // Hits are planned sites within three quarters of the radius on the ground plane; a radius
      // of 4 gives 3 units.
      obstacleHits = this.placeSites.Where<Matrix4x4>(s => terrainPos.XZDistTo(s) <= radius * 0.75f).ToList<Matrix4x4>();
      return obstacleHits.Count > 0;
    }

    protected virtual void RemoveSites(List<Matrix4x4> obstacleHits)
    {
      for (int index = 0; index < obstacleHits.Count; ++index)
        this.RemoveSite(obstacleHits[index]);
    }

    protected virtual void RemoveSite(Matrix4x4 site)
    {
      this.placeSites.Remove(site);
      RefundPrice();
    }

    protected virtual void AddSite(Matrix4x4 site)
    {
      this.placeSites.Add(site);
      DeductPrice();
    }

    protected virtual void RefundPrice()
    {
      this.player.engPoints.AddEPs(price);
    }

    protected virtual void DeductPrice()
    {
      this.player.engPoints.RemoveEPs(price);
    }
  }
}
