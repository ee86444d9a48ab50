// Stand-in for NGSS's directional-light soft shadows: keeps its settings, draws nothing.
using UnityEngine;

public partial class NGSS_Directional : MonoBehaviour
{
    public enum ShadowMapResolution { _1024 = 1024, _2048 = 2048, _4096 = 4096, _8192 = 8192 }

    public ShadowMapResolution NGSS_SHADOWS_RESOLUTION = ShadowMapResolution._4096;
}
