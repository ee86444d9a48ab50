using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping.Markup.Stamp
{
    public interface IMapStamp
    {
        /// <summary>
        /// Gets set of inner points. Used for uvrects.
        /// </summary>
        List<Vector3> GetInnerPoints(int count);
        /// <summary>
        /// Gets points of stamp's boundary.
        /// </summary>
        List<Vector3> GetBoundary();
        /// <summary>
        /// The single shape form of the stamp, matching GetBoundary.
        /// </summary>
        MShape GetAShape();
        float GetSurfaceArea();
        Bounds GetBounds();
    }
}
