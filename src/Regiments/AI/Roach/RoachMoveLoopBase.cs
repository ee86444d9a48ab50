/*
 * Shared base for roach move loops that adds an idle dismount check, switching the platoon to
 * whatever mode RoachUtils reports.
 */
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments.AI.Roach
{
  public abstract class RoachMoveLoopBase: RoachLoopBase
  {
    protected virtual void DismountUpdate()
    {
      if (RoachUtils.ConsiderDismounting_Idle(roach, out ePltMode targetMode))
      {
        platoon.mode.SwitchTo(targetMode);
      }
    }
  }
}
