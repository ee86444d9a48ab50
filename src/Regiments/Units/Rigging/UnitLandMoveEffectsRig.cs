/*
 * Holds the prefabs the land visual rig spawns for movement: dust, dirt and track trails around
 * the hull, and water at the front. The land rig never reads the two fields marked as legacy.
 */
using UnityEngine;

namespace meldefen.Regiments.Units.Rigging {
  /// <summary>
  /// 地上用移動エフェクトリグ
  /// </summary>
  [CreateAssetMenu(menuName = "Rigs/LandMoveEffectsRig")]
  public class UnitLandMoveEffectsRig : ScriptableObject {
    public GameObject moveDustPrefab;
    public GameObject moveDirtPrefab;
    public GameObject trackTrailPrefab;

    [Space(3)]
    public GameObject moveWaterPrefab;

    [Space(3)]
    [Header("NOT USED - LEGACY REFS")]
    public GameObject roadDustPrefab;

    [Space(3)]
    [Header("NOT USED - LEGACY REFS")]
    public GameObject roadTrailPrefab;
  }
}
