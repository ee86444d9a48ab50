using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Formations
{
    /// <summary>
    /// Describes shape formations, like grid or spiral.
    /// </summary>
    public interface IFormationShape
    {
        /// <summary>
        /// Maximum count of points.
        /// </summary>
        int capacity { get; }
        /// <summary>
        /// The count should not exceed capacity.
        /// </summary>
        List<FormationPoint> GetFormPoints(int count);
        List<Vector3> GetVector3s(int count);
        FormationPoint GetPoint(int index);
        /// <summary>
        /// Uses customMatrix in place of the origin set by SetFormationOrigin.
        /// </summary>
        FormationPoint GetPoint(int index, Matrix4x4 customMatrix);
        /// <summary>
        /// Sets the origin that GetPoint and GetFormPoints work from; position only, keeping the
        /// rotation.
        /// </summary>
        void SetFormationOrigin(Vector3 position);
        void SetFormationOrigin(Vector3 position, Quaternion rotation);
        void SetFormationOrigin(Vector3 position, Quaternion rotation, Vector3 scale);
        void Visualize(eVisType visType);
    }
}
