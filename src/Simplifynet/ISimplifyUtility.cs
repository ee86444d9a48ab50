using System.Collections.Generic;

namespace Simplifynet {
    public interface ISimplifyUtility {
        /// <summary>
        /// Simplify using the RDP algorithm.
        /// </summary>
        /// <param name="points">The points to simplify.</param>
        /// <param name="tolerance">The tolerance to cull points with.</param>
        /// <param name="highestQuality">Whether or not to use full radial distance checks. Results will be higher quality at the cost of performance.</param>
        /// <returns>Simplified list of <see cref="Point"/></returns>
        List<Point> Simplify(Point[] points, double tolerance = 0.3, bool highestQuality = false);
    }
}
