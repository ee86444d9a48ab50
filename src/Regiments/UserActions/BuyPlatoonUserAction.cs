/*
 * Buys the platoons queued in items and sends them toward a clicked map point, or deploys them
 * there during deployment. AddSelectedItem and RemoveSelectedItem keep the deployment points
 * allocated to the queue up to date. A left-click at a valid position buys from the active
 * player's spawn zone closest to the click, spreads the group over destinations and pops the
 * action. Losing context empties the queue and its allocation.
 */
using System.Collections.Generic;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI.WorldGUI;
using meldefen.Regiments.UserActions.Move;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
  public class BuyPlatoonUserAction : ContextualUserAction, IContextualUserAction
  {
    private static SceneSingletonAccessor<BuyPlatoonUserAction> _instance = new SceneSingletonAccessor<BuyPlatoonUserAction>(false);
    public static BuyPlatoonUserAction instance => _instance.instance;

    [HideInInspector]
    public List<StackBase> items;

    protected override void Awake()
    {
      base.Awake();

      this.items = new List<StackBase>();
    }

    protected override void SceneUpdate()
    {
      base.SceneUpdate();
      if (!this.hasContext)
        return;
      if (Input.GetMouseButtonDown(0) && IsValidPositon())
      {
        if (inputState.isInDeployment)
          DeployPlatoons();
        else
          BuyAndSendPlatoons();
        inputState.PopCUA(this);
      }
    }

    public virtual bool IsValidPositon()
    {
      if (!CursorData.active.isInPlayField)
        return false;
      // Outside deployment any playfield point is valid; during deployment the deploy action must
      // also allow the map click.
      return !InputStateController.active.isInDeployment || DeployUserAction.instance.IsMapClickAllowed();
    }

    public void AddSelectedItem(StackBase regimentPlatoonShopItem)
    {
      // The first selected item pushes this action as the current context; removing the last item
      // pops it. An item is only kept while the action holds the context.
      if (this.items.Count == 0)
        inputState.PushCUA(this);
      if (!this.hasContext)
        return;
      this.items.Add(regimentPlatoonShopItem);
      this.UpdateAllocatedPoints();
    }

    public void RemoveSelectedItem(StackBase regimentPlatoonShopItem)
    {
      this.items.Remove(regimentPlatoonShopItem);
      this.UpdateAllocatedPoints();
      if (this.items.Count != 0)
        return;
      inputState.PopCUA(this);
    }

    public override void OnLostContext()
    {
      base.OnLostContext();
      this.items.Clear();
      this.UpdateAllocatedPoints();
    }

    public override bool SatisfiesEnterCondition()
    {
      // Entering needs at least one spawn zone owned by the player, and losing every such zone
      // also ends the action.
      return ZoneManager.active.spawnZones.Exists(z => z.core.allegiance.BelongsTo(this.player));
    }

    public override bool SatisfiesExitCondition()
    {
      return Input.GetMouseButtonUp(1) || Input.GetKeyDown(KeyCode.Escape) || this.items.Count == 0 || !ZoneManager.active.spawnZones.Exists(z => z.core.allegiance.BelongsTo(this.player));
    }

    private void BuyAndSendPlatoons()
    {
      Vector3 destination;
      Quaternion rot;
      List<PlatoonCore> platoons = this.BuyPlatoons(out destination, out rot);
      // Destinations are matched to platoons by index, and a platoon whose destination is
      // unreachable is bought but gets no move command. The last argument grows with the group, so
      // three platoons give 120.
      List<PltDestination> destinations = new GroupDestinationMaker().GetDestinations(platoons, destination, rot, platoons.Count * 40);
      for (int index = 0; index < destinations.Count; ++index)
      {
        if (destinations[index].isReachable)
          platoons[index].ai.AddCommand(new MoveCommandAfterBuying(destinations[index].point));
      }
    }

    private void DeployPlatoons()
    {
      Vector3 destination;
      Quaternion rot;
      List<PlatoonCore> platoons = this.BuyPlatoons(out destination, out rot);
      List<PltDestination> destinations = new GroupDestinationMaker().GetDestinations(platoons, destination, rot, platoons.Count * 40);
      // Destinations go through the deploy action's processing before the checks below, and a
      // platoon that fails either check is bought but not deployed.
      DeployUserAction.ProcessDestinations(destinations);
      for (int index = 0; index < destinations.Count; ++index)
      {
        PltDestination pltDestination = destinations[index];
        if (pltDestination.isReachable && DeployUtils.IsWithinDeploymentArea(pltDestination.point, eSides.Blue))
          DeployUserAction.DeployPlatoon(platoons[index], pltDestination.point, rot);
      }
    }

    private List<PlatoonCore> BuyPlatoons(out Vector3 destination, out Quaternion rot)
    {
      destination = CursorData.active.terrainPosition;
      PlayerCommander activePlayer = GameQueries.activePlayer;
      SpawnZone closestZoneForCommander = ZoneManager.active.spawnZones.FindClosestZoneForCommander(activePlayer, destination);
      // The group faces along the line from the spawn zone to the click.
      rot = WPUtils.LookRotation(destination - closestZoneForCommander.core.position);
      return GameQueries.activePlayer.platoonShop.BuyPlatoonsFromZone(this.items, closestZoneForCommander, destination);
    }

    /// <summary>
    /// Sums the queued item prices into the player's allocated deployment points: items priced 30
    /// and 45 give 75, and an empty queue resets the total to 0.
    /// </summary>
    private void UpdateAllocatedPoints()
    {
      int allocatedPoints = 0;
      for (int index = 0; index < this.items.Count; ++index)
        allocatedPoints += this.items[index].price;
      GameQueries.activePlayer.deploymentPoints.buyUAAllocatedPoints = allocatedPoints;
    }
  }
}
