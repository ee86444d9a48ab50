/*
 * Draws debug gizmos of eigenvector samples on a square XZ grid centred on this object. A new
 * sampler of the chosen kind is built on every gizmo pass. The grid has side visSize and node
 * spacing visStep, and each node's sample is drawn in cyan, scaled by evScale.
 */
using meldefen.Math3d;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping.Markup.TensorShapes
{
    /// <summary>
    /// Used for debug visualization.
    /// </summary>
    public class VectorFieldVisualizer : MonoBehaviour
    {
        public float visSize = 100;
        [Range(1, 1000)] public float visStep = 15;
        [Range(1, 100)] public float evScale = 1;
        public eSamplerType samplerType;

        void OnDrawGizmos()
        {
            IEigenSampler sampler = null;

            switch (samplerType)
            {
                case eSamplerType.Basic:
                    sampler = new BasicEigenSampler();
                    break;
                case eSamplerType.RK4:
                // Any value other than Basic falls through to the RK4 sampler.
                default:
                    sampler = new RK4EigenSampler();
                    break;
            }
            Bounds bounds = new Bounds(transform.position, Vector3.one._XZ() * visSize);
            // For example, visSize 100 with visStep 15 gives roughly seven nodes per side.
            var grid = new RegularGrid(bounds, visStep, visStep);
            List<Vector3> nodes = grid.GetNodesFlat();

            Visualizer.basics(eVisType.Gizmo).BoundsXZ(bounds, Color.white);

            foreach (var pos in nodes)
            {
                sampler.SampleVector(pos, 1f).DrawGizmo(pos, evScale, Color.cyan);
            }

        }

        public enum eSamplerType
        {
            Basic,
            RK4
        }
    }
}
