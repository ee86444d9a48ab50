/*
 * Asset holding powerline settings: LOD prop parameters for the poles, a wire rig object, wire
 * material and color, and wire width, point step and sag values.
 */
using meldefen.Mapping.PropAreaConstruction;
using UnityEngine;

namespace meldefen.Mapping
{
    [CreateAssetMenu(menuName = "Map/AreaParameters/PowerlineArea")]
    public class PowerlineAreaParameters : AreaParametersBase
    {
        public LODPropParameters propParams;

        public GameObject wireRig;
        public Material wireMat;
        public Color wireColor = Color.white;

        [Space(3)]
        public float HACK_pullOutOfGround;

        [Space(3)]
        public float wireWidth = .2f;
        public float wireExtraPointStep = 10f;
        public float wireSag = 1.5f;
        public float wireSagDist = 100f;
    }
}
