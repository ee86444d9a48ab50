/*
 * Names five swarm kinds, numbered from zero in declaration order.
 */
using UnityEngine;

namespace meldefen.Regiments.AI.Swarm
{
    public enum eSwarmType
    {
        Combat, Artillery, Helo, HQ, AAA
    }
}
