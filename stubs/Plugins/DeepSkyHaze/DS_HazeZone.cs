// Stand-in for DeepSky Haze's zone: a volume holding a haze context (one item to start with).
using UnityEngine;

namespace DeepSky.Haze
{
    public partial class DS_HazeZone : MonoBehaviour
    {
        [SerializeField] DS_HazeContext m_Context = new DS_HazeContext();

        public DS_HazeContext Context => m_Context;
    }
}
