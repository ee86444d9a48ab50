/*
 * Picks where a formation should stand so it gains cover, using a line-of-sight caster created in
 * Awake (play mode only) and disposed in OnDisable. GetSmartPoint projects the platoon position
 * onto the formation's frontage and casts between points 200 units behind and 200 units ahead of
 * it. With no hit it keeps the projected point; with a hit it uses the cover position found. The
 * result is always snapped to land navmesh, and any failure to snap throws.
 */
using Sirenix.OdinInspector;
using UnityEngine;

using meldefen.Math3d;
using meldefen.Regiments.Vision;
using meldefen.Regiments.Navigation;
using meldefen.Regiments;

namespace meldefen.Regiments
{
  public class CoverManager : SerializedMonoBehaviour
  {
    public SensorParameters losCastingSensorParams;

    private static SceneSingletonAccessor<CoverManager> ia = new SceneSingletonAccessor<CoverManager>(false);
    public static CoverManager active { get { return ia.instance; } }
    private LOSMapCaster losCaster;

    private void Awake()
    {
      // In edit mode no caster is built, so GetSmartPoint must only be called while playing.
      if (!Application.isPlaying)
        return;

      losCaster = new LOSMapCaster();
    }
    private void OnDisable()
    {
      if (losCaster != null)
        losCaster.Dispose();
    }

    public Vector3 GetSmartPoint(Vector3 formationCenter, Quaternion rot, Vector3 pltPos, float formWidth)
    {
      return GetSmartPoint(formationCenter, rot * Vector3.forward, pltPos, formWidth);
    }

    public Vector3 GetSmartPoint(Vector3 formationCenter, Vector3 forward, Vector3 pltPos, float formWidth)
    {
      // The frontage runs perpendicular to forward, half the width on each side: formWidth 100
      // puts l and r 50 units from the centre.
      Vector3 l = formationCenter + forward.OrtoLeft() * formWidth / 2;
      Vector3 r = formationCenter + forward.OrtoRight() * formWidth / 2;
      Vector3 wegPos = Queries.ProjectPointOnSegment(l, r, pltPos);

      //Smartness check - If we advance, do we get more cover?
      Vector3 current = wegPos - forward * 200;
      Vector3 postAdvance = wegPos + forward * 200;

      // Both sample points go through GetAlignedPosition and PositiveY and are then raised 6
      // units, so the cast runs above the ground.
      current = current.GetAlignedPosition(true).PositiveY() + Vector3.up * 6;
      postAdvance = postAdvance.GetAlignedPosition(true).PositiveY() + Vector3.up * 6;

      Vector3 result;
      bool onCover;
      bool cast_hit = losCaster.FindCover(postAdvance, current, out result, out onCover);
      if (!cast_hit) //No cover, advance!
      {
        result = wegPos; 
      }
      else
      {
        if (!onCover)
          result -= forward * 15; //To avoid alligning near cover issues.
      }

      // The search radius grows with the formation: formWidth 100 searches within 500 units.
      if(!UNavMeshManager.active.TryGetPosition(result, out result, formWidth + 400, eNavQueryType.Land))
        throw new UnityException("CoverManager Exception: Failed to align position to navmesh");

      return result;
    }



  }
}
