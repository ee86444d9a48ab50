// Stand-in for the ScreenSpaceCloudShadow camera effect: keeps its settings, draws nothing. The
// last one enabled is `active`.
using UnityEngine;

public partial class ScreenSpaceCloudShadow : MonoBehaviour
{
    public static ScreenSpaceCloudShadow active;

    public Vector2 cloudTiling = new Vector2(0.04f, 0.04f);
    public Vector2 cloudWindSpeed = new Vector2(0.04f, 0.04f);
    public float shadowIntensity = 1f;

    void OnEnable()
    {
        active = this;
    }

    public void Render()
    {
    }
}
