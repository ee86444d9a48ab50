// Stand-in for Kino's AnalogGlitch camera effect: keeps its settings, draws nothing.
using UnityEngine;

namespace Kino
{
    public partial class AnalogGlitch : MonoBehaviour
    {
        public float scanLineJitter;
        public float colorDrift;
    }
}
