/*
 * Ties an instanced light to a prop-reaction collider so that map damage can switch the light off.
 * MakeDestructibleModule builds the collider object from a transform matrix. Init applies a saved
 * destroyed state, and React turns the light off on a damaging hit.
 */
using meldefen.Regiments;
using meldefen.Regiments.InstancedDrawers;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
    public class DestructibleLightModule : SceneBehaviour
    {
        public InstancedLight instLight;
        
        #region SceneBehaviour
        public override bool IS_UPDATE_RECEIVER => false; //we'll manually update through decal reaction system
        #endregion
        
        public void Init(bool isDestroyed)
        {
            if (isDestroyed)
            {
                instLight.enabled = false;
            }
        }

        /// <summary>
        /// Only damage above 0.1 counts. Trample and isSilent are ignored, and nothing here turns
        /// the light back on.
        /// </summary>
        public void React(MapDamageValues dmgValues, bool isSilent)
        {
            if (dmgValues.damage > 0.1f)
            {
                instLight.enabled = false;
            }
        }
        
        public static GameObject MakeDestructibleModule(PreplacedLightParameters lightParams, InstancedLight light, Matrix4x4 trs)
        {
            var newGO = new GameObject(lightParams.name + "_PropReaction");
            newGO.layer = GLOBALS.LAYER_PROPREACTION_BIT_OFFSET; //Backdrop layer
            newGO.transform.SetPositionAndRotation(trs._T(), trs._R());
            // Scale goes into the box size rather than into the transform, whose scale stays one.
            newGO.AddComponent<BoxCollider>().size = trs._S();
            var module = newGO.AddComponent<DestructibleLightModule>();
            module.instLight = light;

            return newGO;
        }
    }
}
