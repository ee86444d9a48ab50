// Stand-in for Kino's Bloom camera effect: keeps its settings, draws nothing.
using UnityEngine;

namespace Kino
{
    public partial class Bloom : MonoBehaviour
    {
        public float intensity = 0.8f;
    }
}
