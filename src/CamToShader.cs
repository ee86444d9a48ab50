/*
 * Each frame, sets the global shader float _CamHeight to this transform's height above the map,
 * floored at zero.
 */
using UnityEngine;

namespace meldefen
{
    public class CamToShader : MonoBehaviour
    {
        private void Update() {
            var height = Mathf.Max(0f, transform.position.y - MapHeightQueries.GetHeightAt(transform.position, true));
            Shader.SetGlobalFloat("_CamHeight", height);
        }
    }
}
