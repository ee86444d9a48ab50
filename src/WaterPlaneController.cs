using UnityEngine;

namespace meldefen
{
    public class WaterPlaneController : MonoBehaviour
    {
        void Start()
        {
            float width = MapInfo.width;
            float length = MapInfo.length;
            // x and z come from MapInfo's static sizes, set when a MapInfo is validated or
            // enabled, and y is fixed at 200.
            transform.localScale = new Vector3(width, 200, length);
        }
    }
}
