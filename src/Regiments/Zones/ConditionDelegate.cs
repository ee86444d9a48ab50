/*
 * Defines a boolean test that runs against a given ZoneCore.
 */
using UnityEngine;

namespace meldefen.Regiments.Zones
{
    public delegate bool ConditionDelegate(ZoneCore zone);
}
