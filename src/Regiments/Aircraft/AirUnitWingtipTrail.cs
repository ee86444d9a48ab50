/*
 * Tints the trail's start and end colors with the AirUnitCore caller's color doubled, and leaves
 * them unchanged when no core exists above.
 */
using UnityEngine;

namespace meldefen.Regiments.Aircraft
{
  public class AirUnitWingtipTrail : MonoBehaviour
  {

    public TrailRenderer trail; 
    
    
    void Start()
    {
      var core =  GetComponentInParent<AirUnitCore>();
      if (core == null) return;
      

      var col = core.caller.color * 2f; 
      trail.startColor = trail.startColor._SwitchRGB(col);
      trail.endColor = trail.endColor._SwitchRGB(col);
      
    }

    
  }
}
