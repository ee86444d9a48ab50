/*
 * Direct warhead that scales damage and suppression against AirUnitCore targets only, after the
 * base calculation.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using meldefen.Regiments.GFX;
using meldefen.Regiments.Platoons.Damage;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Audio;
using meldefen.Regiments.Aircraft;

namespace meldefen.Regiments.Projectiles.Warheads
{
  [CreateAssetMenu(menuName = "Gameplay/Warheads/AAWarhead")]
  public class AAWarhead : DirectWarhead, IWarhead
  {
    public float aircraftDmgMod = 0.625f;
    public float aircraftSupMod = 2f;



    protected override float GetSuppression(ISuppressable target, bool didPen, bool isHit)
    {
      var suppression = base.GetSuppression(target, didPen, isHit);
      if (target is AirUnitCore) { suppression *= aircraftSupMod; }
      return suppression;
    }

    protected override float GetDamage(ITargetable target)
    {
      var damage =  base.GetDamage(target);
      // E.g. a base damage of 8, already including the global direct damage modifier, times the
      // default 0.625 gives 5; suppression is doubled by the default aircraftSupMod of 2.
      if (target is AirUnitCore) { damage *= aircraftDmgMod; }
      return damage;
    }
  }
}
