/*
 * Names the seven mission types, numbered from zero in declaration order.
 */
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public enum eProcOpMissionTypes
    {
        Attack, MobDefense, Defense, Recon, Raid, Convoy, Interdiction
    }
}
