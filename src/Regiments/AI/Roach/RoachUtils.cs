/*
 * Static helpers that classify roaches by platoon display type or flags, and that decide between
 * Standard and Special mode for mechanized platoons. Every tank type is also a combat-kernel type,
 * and every combat-kernel type is also a combat type. The combat dismount check switches the mode
 * itself, while the idle check only reports a target mode for the caller to apply.
 * GetClosestEnemyDist scans the swarm's threat reports.
 */
using meldefen.Regiments.AI.Swarm;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.AI.Roach
{
  public static class RoachUtils
  {
    public static bool IsTankRoach(RoachAI roach)
    {
      return IsTankRoach(roach.platoon.parameters);
    }

    public static bool IsTankRoach(PlatoonParameters platoon)
    {
      return
        platoon.displayType == eDisplayType.Armored ||
        platoon.displayType == eDisplayType.EngArmor ||
        platoon.displayType == eDisplayType.ArmorCompany;
    }

    public static bool IsCombatKernelRoach(RoachAI roach)
    {
      return IsCombatKernelRoach(roach.platoon.parameters);
    }
    
    public static bool IsCombatKernelRoach(PlatoonParameters platoon)
    {
      return
        platoon.displayType == eDisplayType.Armored ||
        platoon.displayType == eDisplayType.EngArmor ||
        platoon.displayType == eDisplayType.Motorized ||
        platoon.displayType == eDisplayType.Mechanized ||
        platoon.displayType == eDisplayType.Engineer ||
        platoon.displayType == eDisplayType.Company ||
        platoon.displayType == eDisplayType.ArmorCompany;
    }

    /// <summary>
    /// Extension methods, so they can be called as roach.IsCombatRoach(). This set adds Recon and
    /// AntiTank to the combat-kernel types.
    /// </summary>
    public static bool IsCombatRoach(this RoachAI roach)
    {
      return IsCombatRoach(roach.platoon.parameters);
    }

    public static bool IsCombatRoach(this PlatoonParameters platoon)
    {
      return
        platoon.displayType == eDisplayType.Armored ||
        platoon.displayType == eDisplayType.EngArmor ||
        platoon.displayType == eDisplayType.Motorized ||
        platoon.displayType == eDisplayType.Mechanized ||
        platoon.displayType == eDisplayType.Engineer ||
        platoon.displayType == eDisplayType.Recon ||
        platoon.displayType == eDisplayType.AntiTank ||
        platoon.displayType == eDisplayType.Company ||
        platoon.displayType == eDisplayType.ArmorCompany;
    }
    
    /// <summary>
    /// A free roach has no swarm and is not retreating.
    /// </summary>
    public static bool IsFreeRoach(RoachAI roach)
    {
      if (roach.swarm != null) { return false; }
      if (roach.platoon.isRetreating) { return false; }

      return true;
    }
    
    public static bool IsHeloRoach(RoachAI roach)
    {
      return IsHeloRoach(roach.platoon.parameters);
    }

    public static bool IsHeloRoach(PlatoonParameters platoon)
    {
      return
        platoon.isHelicopter;
    }

    public static bool IsArtyRoach(RoachAI roach)
    {
      return IsArtyRoach(roach.platoon.parameters);
    }

    public static bool IsArtyRoach(PlatoonParameters platoon)
    {
      return
        platoon.isArtillery;
    }

    /// <summary>
    /// The 225 and 400 defaults apply when there is no command or target. With a target, a viable
    /// assault range of 150 becomes 150 × 1.33 = 199.5, and the maximum range is scaled by 0.9.
    /// </summary>
    public static void ConsiderDismounting_Combat(RoachAI roach, AttackCommand atkCmd, float assaultRange = 225, float atkRange = 400)
    {
      PlatoonCore platoon = roach.platoon;

      if (atkCmd != null && atkCmd.target.IsNotNull())
      {
        assaultRange = platoon.weaponQueries.GetViableAssaultRange(atkCmd.target, true) * 1.33f;
        atkRange = platoon.weaponQueries.GetViableMaximumRange(atkCmd.target) * 0.9f;
      }

      bool enemyIsClose = GetClosestEnemyDist(roach) <= assaultRange;
      // Here cover only counts while the platoon is under fire, unlike the idle check, which also
      // counts trenches.
      bool platoonInCover = platoon.mobility.isInCover && platoon.status.underFireStatus.isActive;
      bool obstacleTooRough = platoon.mobility.obstacleVal > 0.1f;
      // An AI speed modifier of 0.5 or lower, as the leader loop sets when followers lag, also
      // favours Special mode.
      bool situationsAllowTrench = platoonInCover || enemyIsClose || obstacleTooRough || platoon.movement.AISpeedMod.value <= 0.5f;
      
      // From Standard, the platoon switches to Special if any trench condition holds or the attack
      // command is engaging. From Special, it returns to Standard only while the command is
      // following and no condition holds. With no command, Special is kept.
      if (platoon.mode.currentMode == ePltMode.Standard)
      {
        if (situationsAllowTrench)
        {
          platoon.mode.SwitchTo(ePltMode.Special);
          return;
        }
        else if (atkCmd != null && atkCmd.state == AttackCommand.eCmdStates.Engage && atkCmd != null)
        {
          platoon.mode.SwitchTo(ePltMode.Special);
          return;
        }
      }
      else if (platoon.mode.currentMode == ePltMode.Special &&
               atkCmd != null &&
               atkCmd.state == AttackCommand.eCmdStates.Follow &&
               !situationsAllowTrench)
      {
        platoon.mode.SwitchTo(ePltMode.Standard);
        return;
      }
    }

    /// <summary>
    /// Returns true with the wanted mode when a switch is needed. On false, targetMode is left at
    /// Standard and should be ignored.
    /// </summary>
    public static bool ConsiderDismounting_Idle(RoachAI roach, out ePltMode targetMode)
    {
      PlatoonCore platoon = roach.platoon;
      
      // Cover here includes any trench state other than None.
      bool platoonInCover = platoon.mobility.isInCover || platoon.trench.state != eTrenchState.None;
      bool obstacleTooRough = platoon.mobility.obstacleVal > 0.1f;
      
      targetMode = ePltMode.Standard;

      if (platoon.mode.currentMode == ePltMode.Standard)
      {
        if (platoonInCover || obstacleTooRough)
        {
          targetMode = ePltMode.Special;
          return true;
        }
      }
      else if (platoon.mode.currentMode == ePltMode.Special && 
               !platoonInCover && 
               !obstacleTooRough)
      {
        targetMode = ePltMode.Standard;
        return true;
      }

      return false;
    }
    
    public static float GetClosestEnemyDist(RoachAI roach)
    {
      // 10000 is returned with no swarm or no threats, far beyond the default assault range, so it
      // never counts as a close enemy.
      if (roach.swarm == null) { return 10000f; }
      PlatoonCore platoon = roach.platoon;
      SwarmAI swarmAI = roach.swarm;

      Vector3 pos = platoon.GetPosition();
      float closestEnemy = 10000f;
      for (int i= 0; i < swarmAI.threats.reports.Count; i++)
      {
        SwarmThreatReport threat = swarmAI.threats.reports[i];
        float enemyDist = threat.threatPlatoon.DistanceTo(pos);
        if (enemyDist <= closestEnemy)
        {
          closestEnemy = enemyDist;
        }
      }
      return closestEnemy;
    }
  }
}
