/*
 * Holds one boid's per-update state as a plain struct of Unity.Mathematics values: position and
 * rotation, move and load targets, speed and movement flags, height and height offsets, and
 * targeting data. A separate enum lists weapon animation kinds.
 */
using System.Runtime.InteropServices;
using Unity.Mathematics;
using UnityEngine;

namespace meldefen.Regiments.Dismounts
{
    /// <summary>
    /// Sequential layout keeps the fields in declaration order in memory, so any code that reads
    /// this struct as raw memory must match that order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BoidUpdateData
    {
        public float3 position;

        public quaternion rotation;

        public float3 modelOffset;

        public float3 deployPos;
        public float3 loadPos;
        public float3 movePos;

        public float3 moveNoise;
        public quaternion faceRot;
        public quaternion moveRot;
        public float distToMovePos;

        public float speed;
        public bool isMoving;
        public bool isDeployed;
        public bool isMounting;

        public float height;
        public float targetHeight;
        public float maxSpeed;

        public bool engagingTarget;
        public float3 targetPos;
        public float3 trueDirToMoveTarget;
        public float3 unitPos;
        public float3 unitForward;

        public float3 inSquadPos;

        public float curHeightOffset;
        public float targetHeightOffset;
        public bool isAGLOffsetActive;
        public bool isATGMOffsetActive;
        public bool needInstantHeightUpdate;
    }

    /// <summary>
    /// Names five weapon animation kinds, numbered zero to four.
    /// </summary>
    public enum eBoidWpnAnimType
    {
        Rifle, MAW, LAW, HvyWpn_AGL, HvyWpn_ATGM
    }
}
