using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping
{
    public interface IGenerateableArea
    {
        string genName { get; }
        List<GameObject> PreGen();
        /// <summary>
        /// Runs after PreGen; both return the objects they created.
        /// </summary>
        List<GameObject> Generate();
        /// <summary> error-like prints in editor for invalid areas </summary>
        List<GameObject> Postprocess();
    }
}
