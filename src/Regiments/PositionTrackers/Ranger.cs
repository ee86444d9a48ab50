/*
 * Describes one or more acceptable distance bands. It answers whether a distance falls in any
 * band, which band is nearest, and the signed gap to that band. BasicRanger supplies a single band
 * from floor to ceiling, and RangerBase runs the queries over the list.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using MoreLinq;

namespace meldefen.Regiments.PositionTrackers
{
    public class BasicRanger : RangerBase, IRanger
    {
        public BasicRanger(float floor, float ceiling)
        {
            this.optimalRanges = new List<FloatRange> { new FloatRange(floor, ceiling) };
        }
    }

    public abstract class RangerBase
    {
        public virtual List<FloatRange> optimalRanges { get; protected set; }

        public virtual bool IsInRange(float refRange)
        {
            return optimalRanges.Exists(rng =>
            {
                return rng.IsInRange(refRange);
            });
        }

        public virtual FloatRange GetClosestRange(float refRange)
        {
            // MoreLinq's MinBy picks the band whose DistanceTo(refRange) is smallest.
            return optimalRanges.MinBy(rng =>
            {
                return rng.DistanceTo(refRange);
            });
        }

        public virtual float GetDistanceToNearestRange(float refRange)
        {
            var closestRange = GetClosestRange(refRange);
            float closestDist = closestRange.DistanceTo(refRange);

            // The sign gives the direction. Below the nearest band's floor the gap becomes
            // negative; otherwise it stays as DistanceTo returns it.
            if (refRange < closestRange.floor)
            {
                closestDist *= -1;
            }

            return closestDist;
        }


    }
}
