using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.PositionTrackers
{
    /// <summary>
    /// A special class of ITracker that deals with a variable number of objects.
    /// Two use cases:
    /// 1) to get information about the subunits within a planned job (number of positions)
    /// 2) As a subject for group analysis (like for MotherBoid)
    /// 
    /// So basically one's for jobs, one's for broad generic data processing. Main difference is
    /// that the number of positions per request is uncertain in the second case.
    /// 
    /// I implemented it separately to makae sure that I don't take something for granted; so it can be a
    /// Main Tracker (actual object) or a Data Tracker (supplied list of positions).
    /// 
    /// For the IMultiTracker, do not iterate based on position count; instead, isValid my return false during any of the 
    /// iteration functions. In that case, it is best to get what points are there and get out of
    /// your loop.
    /// </summary>
    public interface IMultiTracker
    {
        /// <summary>
        /// positions can change length between calls. Stop when isValid turns false and keep only
        /// the points already read.
        /// </summary>
        bool isValid { get; }
        /// <summary>
        /// The number of entries per request is not fixed, so never assume a count.
        /// </summary>
        List<Vector3> positions { get; }
    }
}
