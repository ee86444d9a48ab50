/*
 * Road network maker subtype that adds nothing to RoadnetworkMaker.
 */
using UnityEngine;

namespace meldefen.Mapping.Markup
{
    public class StreetMaker : RoadnetworkMaker
    {
    }
}
