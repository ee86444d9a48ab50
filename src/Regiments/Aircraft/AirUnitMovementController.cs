/*
 * Flies an air unit through three phases: it heads for a point offset above its attack target,
 * switches to engaging once within horizontal drop range, and after the attack completes or the
 * unit panics it turns toward a randomly angled point high above and ahead. ManualUpdate drives
 * every phase and must be called by an owner each frame; it does nothing until the core reports it
 * is initialized. Reaching drop range raises one event, and the evac raises one event on nearing
 * its height and another on reaching it.
 */
using System;
using System.Linq;

using UnityEngine;

namespace meldefen.Regiments.Aircraft
{
  public class AirUnitMovementController : AirUnitBaseClass
  {
    public enum eMoveStates
    {
      Approach,
      Engaging,
      Evac
    }


    public eMoveStates state { get; protected set; }


    /// <summary>
    /// Re-reads the target's position on every access, so the unit keeps tracking a target that
    /// moves.
    /// </summary>
    private Vector3 targetPos => attack.target.GetPosition() + Vector3.up * targetPointYOffset;
    public float targetPointYOffset;
    public Vector3 velocity => transform.forward * airUnitParams.speed;


    /// <summary>
    /// Set in Start to the largest modified maximum range among the weapon spawners; Enumerable.Max
    /// throws if the spawner list is empty.
    /// </summary>
    private float dropDistance;
    private Vector3 evacPos;
    private bool evacFinalPhase = false;


    public const float evacReachedDistance = 5f;
    public const float evacApproachingDistance = 50f;
    public const float evacTime = 8f;
    public const float evacMaxAngle = 45;
    public const float evacHeight = 600f;
    /// <summary>
    /// Measured vertically only: at a height of 560 this is 40, which passes the approaching
    /// threshold of 50 but not the reached threshold of 5.
    /// </summary>
    public float evacDistLeft => evacHeight - position.y;


    void Start()
    {
      transform.LookAt(targetPos);
      state = eMoveStates.Approach;

      // Both subscriptions are dropped in StartEvac, so a second trigger cannot pick a new evac
      // point.
      events.AttackCompleted += StartEvac;
      events.Panicked += StartEvac;

      evacFinalPhase = false;

      dropDistance = weapons.spawners.Max(s => s.valuesOnPrefab.modMaxRange);
    }

    void StartEvac()
    {
      events.AttackCompleted -= StartEvac;
      events.Panicked -= StartEvac;

      state = eMoveStates.Evac;
      evacPos = GetEvacPos();
    }


    public void ManualUpdate()
    {
      if (!core.coreInit) return;

      switch (state)
      {
        case eMoveStates.Approach:

          MoveStep(targetPos);
          // Horizontal distance only, so altitude does not delay the switch to engaging.
          if (position.XZDistTo(targetPos) <= dropDistance)
          {
            events.OnTargetApproached();
            state = eMoveStates.Engaging;
          }
          break;
        case eMoveStates.Engaging:
          MoveStep(targetPos);

          break;
        case eMoveStates.Evac:
          MoveStep(evacPos);
          if (!evacFinalPhase)
          {
            if (evacDistLeft <= evacApproachingDistance)
            {
              evacFinalPhase = true;
              events.OnEvacApproaching();
            }
          }
          // Raised on every update while within 5 units of evac height, not just once.
          if (evacDistLeft <= evacReachedDistance) events.OnEvacReached();


          break;
      }
    }

    Vector3 GetEvacPos()
    {
      // Example: a speed of 100 gives a fly distance of 800, so the evac point lies 800 units out
      // along the flat forward direction turned by up to 45 degrees either way, at height 600.
      var flyDist = core.airUnitParameters.speed * evacTime;
      var evacDir = (Quaternion.Euler(0, UnityEngine.Random.Range(-evacMaxAngle, evacMaxAngle), 0) *
                     transform.forward._XZ()) * flyDist;
      evacDir = new Vector3(transform.position.x + evacDir.x, evacHeight, transform.position.z + evacDir.z);
      return evacDir;
    }

    void MoveStep(Vector3 destination)
    {
      //HANDLE ROTATION
      var lookRot = WPUtils.LookRotation(destination - transform.position);
      // Adds a roll about z equal to the yaw difference in degrees between current facing and
      // destination, so the aircraft banks while turning.
      var forwRot = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.y - lookRot.eulerAngles.y);
      transform.rotation = Quaternion.RotateTowards(transform.rotation, lookRot * forwRot, Time.deltaTime * airUnitParams.rotationSpeed);

      //HANDLE POSITION
      transform.position += velocity * Time.deltaTime;
    }



    void OnDrawGizmos()
    {
      GizmoText.DrawText("Vel: " + velocity.ToString("0.00"), transform.position, Color.green, 16, 24f);
    }
  }
}
