// Stand-in for NGSS's screen-space contact shadows: keeps its light, draws nothing.
using UnityEngine;

public partial class NGSS_FrustumShadows : MonoBehaviour
{
    public Light mainShadowsLight;
}
