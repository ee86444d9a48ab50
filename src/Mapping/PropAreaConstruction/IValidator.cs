using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
    /// <summary>
    /// Validates if certain positon is acceptable
    /// </summary>
    public interface IValidator
    {
        /// <summary>
        /// Checks a full transform, not just a position.
        /// </summary>
        bool IsValid(Matrix4x4 trMatrix);
    }
}
