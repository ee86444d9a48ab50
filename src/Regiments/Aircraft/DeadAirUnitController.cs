/*
 * Drives a downed aircraft: Init launches the main wreck piece along the given forward direction
 * with randomized tilt, heading and speed, and each frame the visible model is turned to face the
 * wreck's velocity. On first ground contact the model is hidden, an explosion and a random decal
 * are spawned under the dead-units marker, and a wreck is registered. The object is destroyed once
 * it leaves the map.
 */
using System;

using UnityEngine;
using UnityEngine.AI;
using Sirenix.OdinInspector;

using meldefen.Regiments.Units;

namespace meldefen.Regiments.Aircraft
{
  public class DeadAirUnitController : MonoBehaviour
  {

    AirUnitVisualRig visualRig;
    WreckPieceController mainWreck;
    GameObject modelGO;


    public void Init(AirUnitVisualRig visualRig, GameObject modelGO, Vector3 forward, float speed)
    {
      this.modelGO = modelGO;
      this.visualRig = visualRig;
      this.mainWreck = GetComponentInChildren<WreckPieceController>();

      // The int overload of Random.Range excludes its maximum, so tilt about x is 14 to 24 degrees
      // and heading offset -10 to 9 degrees; speed is scaled by 0.8 to 1.2.
      mainWreck.SetVelocity(Quaternion.Euler(UnityEngine.Random.Range(14, 25), UnityEngine.Random.Range(-10, 10), 0) *
                            forward * speed * UnityEngine.Random.Range(0.8f, 1.2f));
      mainWreck.ApplyExplosiveForce();
      mainWreck.CollidedWithGround += CollisionHandler;
    }

    void OnDisable() => mainWreck.CollidedWithGround -= CollisionHandler;


    void CollisionHandler()
    {
      // Unsubscribed first so the explosion, decal and wreck are produced only once per wreck.
      mainWreck.CollidedWithGround -= CollisionHandler;

      modelGO.SetActive(false);

      var deathTransform =
        StructMarkerManager.GetGO(eStructureMarkers.DeadUnits).transform;

      PoolsManager.Instantiate(visualRig.airDeathExplosionPrefab, transform.position, transform.rotation, deathTransform);
      PoolsManager.Instantiate(visualRig.wreckDecals.GetRandom(), transform.position, UnityEngine.Random.rotation._Y(), deathTransform);

      WreckManager.active.MakeAirUnitWreck(visualRig, transform.position);

    }


    void Update()
    {

      if (!MapInfo.IsPointOnMap(transform.position)) Destroy(gameObject);

      var velocity = mainWreck.rigidbody.velocity;
      // Keeps the model nose pointed along the wreck's current flight path.
      modelGO.transform.rotation = WPUtils.LookRotation(velocity);
    }


  }
}
