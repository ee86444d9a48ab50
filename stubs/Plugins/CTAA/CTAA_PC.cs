// Stand-in for the CTAA temporal anti-aliasing camera effect: keeps its settings, draws nothing.
// The last one enabled is `active`; with no jitter applied, the pre-jitter projection is the
// camera's own.
using UnityEngine;

public partial class CTAA_PC : MonoBehaviour
{
    public static CTAA_PC active;

    public bool CTAA_Enabled = true;

    public Matrix4x4 preJitterMatrix
    {
        get
        {
            var cam = GetComponent<Camera>();
            return cam != null ? cam.projectionMatrix : Matrix4x4.identity;
        }
    }

    void OnEnable()
    {
        active = this;
    }
}
