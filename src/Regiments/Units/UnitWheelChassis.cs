/*
 * Animates a vehicle's wheels from its VehicleMover state. Init chooses steering wheels by name
 * from the axles the chassis type animates, caches the platoon's draw, presentation and mover, and
 * gives steering wheels a random starting spin. Update runs only while the vehicle is rendered at
 * LOD0. It turns the steering wheels toward the move target and spins every wheel while the
 * vehicle drives or turns.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units.Rigging;
using meldefen.Regiments.InstancedDrawers;

namespace meldefen.Regiments.Units
{
    public class UnitWheelChassis : MonoBehaviour
    {
        List<GameObject> rotWheels;
        List<GameObject> allWheels;

        UnitCore unit;
        VehicleMover mover;
        PlatoonDrawController drawer;
        LinkedPresentation presentation;
        /// <summary>
        /// The cap, in degrees, on how far the steering target may turn away from the vehicle's own
        /// rotation.
        /// </summary>
        const float maxRot = 50;

        public enum eRotAxis
        {
            X,
            Y,
            Z
        }

        public float rotationSpeedMult = 0.24f;

        public eRotAxis moveRotAxis;
        /// <summary>
        /// The unit axis is computed once in Init from moveRotAxis; changing moveRotAxis later has
        /// no effect until Init runs again.
        /// </summary>
        Vector3 movRotEulers;

        UnitLandMPSVisualRig.eChassisType chassisType;

        public void Init(UnitCore unit, UnitLandMPSVisualRig.eChassisType chassisType, List<GameObject> allWheels)
        {
            this.chassisType = chassisType;
            this.allWheels = allWheels;
            rotWheels = FindRotWheels(allWheels, chassisType);
            this.unit = unit;
            drawer = unit.platoon.draw;
            presentation = unit.platoon.presentation;
            // The cast yields null if the mover is not a VehicleMover.
            mover = unit.platoon.movement.mover as VehicleMover;

            movRotEulers = SetRotationVector(moveRotAxis);

            for (int i = 0; i < rotWheels.Count; i++)
            {
                rotWheels[i].transform.Rotate(movRotEulers * Random.Range(0, 360));
            }
        }

        void Update()
        {
            if (presentation.shouldRender && drawer.lodLevel == eUPRLODFlags.LOD0)
            {
                // rotTowards is the vehicle rotation turned by at most 50 degrees toward
                // rotToMoveTarget. Each steering wheel's world rotation then approaches it at up
                // to 120 degrees per second.
                Quaternion rotTowards = Quaternion.RotateTowards(mover.rotation, mover.rotToMoveTarget, maxRot);
                for (int i = 0; i < rotWheels.Count; i++)
                {
                    rotWheels[i].transform.rotation = Quaternion.RotateTowards(rotWheels[i].transform.rotation, rotTowards, 120 * Time.deltaTime);
                }
                // Wheels spin when the yaw gap to the true move target exceeds one degree, or when
                // speed exceeds 0.1 without decelerating.
                if (Quaternion.Angle(mover.rotation._Y(), mover.trueRotToMoveTarget._Y()) > 1 || (mover.actualSpeed > .1f && !mover.isDecelerating))
                {
                    // Example: actualTurnRate 30 and actualSpeed 2 give max(3, 2) = 3, and 3 × 360
                    // × 0.24 = 259.2 degrees per second. Reverse mode negates this.
                    float rotationDir = Mathf.Max(mover.actualTurnRate / 10, mover.actualSpeed) * 360 * rotationSpeedMult;
                    rotationDir *= mover.moveMode == ReversibleStdMover.eMoveMode.Reverse ? -1 : 1;
                    for (int i = 0; i < allWheels.Count; i++)
                    {
                        // Rotation is about the wheel's local axis. allWheels includes the
                        // steering wheels, so they both steer and spin.
                        allWheels[i].transform.Rotate(movRotEulers * rotationDir * Time.deltaTime, Space.Self);
                    }
                }
            }
        }

        List<GameObject> FindRotWheels(List<GameObject> objects, UnitLandMPSVisualRig.eChassisType chassisType)
        {
            // Tracked and no-axle-animation chassis get no steering wheels; returning here also
            // keeps GetActiveAxleCount from being called for them.
            if (chassisType == UnitLandMPSVisualRig.eChassisType.Tracked || chassisType == UnitLandMPSVisualRig.eChassisType.Wheel_NoAxleAnims)
            {
                return new List<GameObject>();
            }

            int axleCount = GetActiveAxleCount(chassisType);
            List<GameObject> res = new List<GameObject>();
            List<string> names = new List<string>();
            for (int i = 0; i < axleCount; i++)
            {
                // Example: Wheel_Anim2Axle produces eight names, wheel_r0, wheel_l0, wheels_r0,
                // wheels_l0 and the same four with 1. An object named "Wheel_L1" matches because
                // the comparison ignores case.
                names.Add("wheel_r" + i.ToString());
                names.Add("wheel_l" + i.ToString());
                names.Add("wheels_r" + i.ToString());
                names.Add("wheels_l" + i.ToString());
            }

            for (int i = 0; i < objects.Count; i++)
            {
                GameObject o = objects[i];
                for (int j = 0; j < names.Count; j++)
                {
                    if (names[j].Equals(o.name, System.StringComparison.OrdinalIgnoreCase))
                    {
                        res.Add(o);
                        // The break stops after the first name match, so each object is added at
                        // most once.
                        break;
                    }
                }
            }
            return res;
        }

        int GetActiveAxleCount(UnitLandMPSVisualRig.eChassisType chassisType)
        {
            switch (chassisType)
            {
                case UnitLandMPSVisualRig.eChassisType.Wheel_NoAxleAnims:
                    return 0;
                case UnitLandMPSVisualRig.eChassisType.Wheel_Anim1Axle:
                    return 1;
                case UnitLandMPSVisualRig.eChassisType.Wheel_Anim2Axle:
                    return 2;
                case UnitLandMPSVisualRig.eChassisType.Wheel_Anim3Axle:
                    return 3;
                default:
                    // Any chassis type not listed here, other than the two filtered out earlier,
                    // fails Init with this exception.
                    throw new UnityException("Invalid chassis type");
            }
        }

        Vector3 SetRotationVector(eRotAxis rotAxis)
        {
            // The result is a unit vector on the chosen axis, for example (0, 1, 0) for Y.
            Vector3 rotationVector = new Vector3();
            switch (rotAxis)
            {
                case eRotAxis.X:
                    rotationVector.x++;
                    break;
                case eRotAxis.Y:
                    rotationVector.y++;
                    break;
                case eRotAxis.Z:
                    rotationVector.z++;
                    break;
                default:
                    break;
            }
            return rotationVector;
        }

        void OnDrawGizmos()
        {
            // Quaternion.Angle is never negative, so the clamp below only lowers angles above 50.
            // This reads mover, which Init assigns.
            float ang = Quaternion.Angle(mover.rotation, mover.rotToMoveTarget);
            GizmoText.DrawText("Angle: " + ang, transform.position, Color.green, 12);
            ang = Mathf.Clamp(ang, -maxRot, maxRot);
            GizmoText.DrawText("Clamp: " + ang, transform.position, Color.green, 12, 22);
        }
    }
}
