/*
 * Turns a right-click on a spotted enemy platoon into attack orders for the selected group. Each
 * frame SceneUpdate checks EnterCondition, which needs a group selection, opportunistic actions
 * allowed, the cursor off the UI and an enemy platoon under it that is spotted. Attack then splits
 * the selection into heavy artillery and other platoons. It drops any platoon whose weapon queries
 * place the target within minimum range. It issues an artillery order at the target's position and
 * a direct attack order on the target platoon, and gives feedback with a confirm or decline marker
 * and a voice report.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
  public class AttackUserAction : UserAction
  {
    private static SceneSingletonAccessor<AttackUserAction> _instance = new SceneSingletonAccessor<AttackUserAction>(false);
    public static AttackUserAction instance => _instance.instance;

    
    public GameObject confirmObjPrefab;
    public GameObject declineObjPrefab;
    protected override void SceneUpdate()
    {
      base.SceneUpdate();
      if (!EnterCondition()) return;
      if (Input.GetMouseButtonDown(1))
        Attack();
    }

    private void Attack()
    {
      if (this.selection.Count == 0)
        return;
     List<PlatoonCore> heavyArtyPlatoons = this.selection.list.Where<PlatoonCore>(p => NullChecks.IsNotNull(p) && p.parameters.isHeavyArtillery).ToList<PlatoonCore>();
      List<PlatoonCore> otherPlatoons = this.selection.list.Where<PlatoonCore>(p => NullChecks.IsNotNull(p) && !p.parameters.isHeavyArtillery).ToList<PlatoonCore>();
      PlatoonCore target = CursorData.active.enemyPlatoon;
      // Platoons too close to fire are removed from both lists, so when every selected platoon is
      // too close the decline branch runs.
      heavyArtyPlatoons.RemoveAll(p => p.weaponQueries.IsWithinMinRange(target));
      otherPlatoons.RemoveAll(p => p.weaponQueries.IsWithinMinRange(target));
      if (heavyArtyPlatoons.Count == 0 && otherPlatoons.Count == 0)
      {
        PoolsManager.Instantiate(declineObjPrefab, CursorData.active.enemyPlatoon.GetPosition(), Quaternion.identity);
        Audio.VoiceReportsManager.active.AddVoiceReport(eVoiceReportTypes.Negative, this.selection.list[0].voiceNationality);
      }
      else
      {
        new ArtilleryAttackOrder(heavyArtyPlatoons, target.GetPosition(), isAdditive).Issue();
        new AttackOrder(otherPlatoons, target, isAdditive).Issue();
        PoolsManager.Instantiate(confirmObjPrefab, target.GetPosition(), Quaternion.identity);
        Audio.VoiceReportsManager.active.AddVoiceReport(eVoiceReportTypes.Affirmative, this.selection.list[0].voiceNationality);
      }
    }

    public bool EnterCondition()
    {
      return this.hasGroupSelected && inputState.opportunisticActionsAllowed && !CursorData.active.isOverUI && CursorData.active.enemyPlatoon != null && CursorData.active.enemyPlatoon.IsSpotted();
    }
  }
}
