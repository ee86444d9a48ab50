/*
 * Tracer type whose only member is an empty parameterless constructor.
 */
using UnityEngine;

using meldefen.Math3d;

namespace meldefen.Mapping.Markup.TensorShapes
{
    public class StreamlineTracer
    {
        public StreamlineTracer()
        {
        }
    }
}
