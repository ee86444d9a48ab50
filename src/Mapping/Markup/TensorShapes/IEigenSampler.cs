using UnityEngine;

namespace meldefen.Mapping.Markup.TensorShapes
{
    /// <summary> Provides func to sample eigenvector </summary>
    public interface IEigenSampler
    {
        /// <summary> Samples vector from shape </summary>
        /// <param name="pos">world position</param>
        /// <param name="sampleMult">lerp between default and sampled value for smoothing (1-100)</param>
        EigenVector SampleVector(Vector3 pos, float sampleMult = 1.0f);
    }

    /// <summary>
    /// Handles eigenvector sampling
    /// </summary>
    public interface IVectorField
    {
        /// <summary>
        /// Gets eigenvector at world position
        /// </summary>
        EigenVector SampleEigenVector(Vector3 pos);
        /// <summary>
        /// Area where eigensampling has actual effect.
        /// </summary>
        Bounds bounds { get; }

    }
}
