/*
 * Places a bought tactical aid at a clicked map point. SetSelectedItem stores the item and pushes
 * this action. Receiving context spawns the item's placement prefab from the pool and keeps its
 * visuals hidden until UpdatePlaceTarget shows them under the cursor. A left-click buys the aid
 * only inside the playfield but ends the action either way, and a right-click also ends it. Losing
 * context clears the item and returns the visuals to the pool.
 */
using meldefen.Regiments.Audio;
using meldefen.Regiments.GUI.WorldGUI.TacAid;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
  public class BuyTacAidUserAction : ContextualUserAction, IContextualUserAction
  {
    private static SceneSingletonAccessor<BuyTacAidUserAction> _instance = new SceneSingletonAccessor<BuyTacAidUserAction>(false);
    public static BuyTacAidUserAction instance => _instance.instance;

    /// <summary>
    /// Kept so the visuals can be released to the pool of the prefab they came from.
    /// </summary>
    private GameObject prefabRef;

    public TacAidArticleInstance selectedItem { get; set; }

    private TacAidPlacementVisuals visuals;

    protected override void SceneUpdate()
    {
      base.SceneUpdate();
      if (!this.hasContext)
        return;
      this.UpdatePlaceTarget();
      if (Input.GetMouseButtonDown(0))
      {
        if (CursorData.active.isInPlayField)
        {
          Vector3 terrainPosition = CursorData.active.terrainPosition;
          // The voice report uses the nationality of the player's first task force.
          if (this.selectedItem.tacAidParameters.hasVoiceReport)
            VoiceReportsManager.active.AddVoiceReport(eVoiceReportTypes.TACall, this.player.taskForces[0].parameters.voiceReportNationality);
          this.player.tacAidFactory.BuyTacAid(this.selectedItem, terrainPosition);
        }
        this.selectedItem = null;
        inputState.PopCUA(this);
      }
      else
      {
        if (!Input.GetMouseButtonUp(1))
          return;
        inputState.PopCUA(this);
        this.selectedItem = null;
      }
    }

    public void SetSelectedItem(TacAidArticleInstance item)
    {
      // The item is set before the push so it is already in place when OnReceivedContext reads it.
      this.selectedItem = item;
      InputStateController.active.PushCUA(this);
    }

    private void UpdatePlaceTarget()
    {
      if (this.visuals.isNull())
        return;
      if (CursorData.active.isInPlayField)
      {
        this.visuals.transform.position = CursorData.active.terrainPosition;
        this.visuals.Show();
      }
      else
        this.visuals.Hide();
    }

    public override void OnReceivedContext()
    {
      base.OnReceivedContext();
      // Visuals from an earlier item are released first, so a new context never leaves an old
      // placement instance behind.
      this.ReleaseVisuals();
      if (this.selectedItem == null)
        return;
      this.prefabRef = this.selectedItem.tacAidParameters.placementPrefab;
      GameObject placement = PoolsManager.Instantiate(this.prefabRef);
      this.visuals = placement.GetComponentInChildren<TacAidPlacementVisuals>();
      this.visuals.transform.position = CursorData.active.terrainPosition;
      this.visuals.Init(this.player.color, this.selectedItem.tacAidParameters.visualArea);
      this.visuals.Hide();
    }

    public override void OnLostContext()
    {
      base.OnLostContext();
      this.selectedItem = null;
      this.ReleaseVisuals();
    }

    private void ReleaseVisuals()
    {
      if (this.visuals != null)
      {
        this.visuals.Finish();
        PoolsManager.ReleaseInstance(this.prefabRef, this.visuals.gameObject);
      }
      this.visuals = null;
    }

    public override bool SatisfiesEnterCondition()
    {
      return true;
    }

    public override bool SatisfiesExitCondition()
    {
      return Input.GetMouseButtonUp(1) || Input.GetKeyDown(KeyCode.Escape);
    }
  }
}
