// Stand-in for DeepSky Haze's camera component: keeps its light, draws nothing.
using UnityEngine;

namespace DeepSky.Haze
{
    public partial class DS_HazeView : MonoBehaviour
    {
        public Light DirectLight { get; set; }
    }
}
