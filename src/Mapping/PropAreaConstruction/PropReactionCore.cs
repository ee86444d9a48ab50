/*
 * Plays a prop's hit reaction when the map damage system reports damage or trampling at its
 * position. React counts down a per-instance budget. Unless the hit is silent, it plays one random
 * sound and spawns every listed particle into a shared gameplay folder. MakePropReactGO builds the
 * collider object that carries this component.
 */
using meldefen.Regiments;
using meldefen.Regiments.Audio;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
    public class PropReactionCore : SceneBehaviour
    {
        public PropReactionParameters reactionParams;
        /// <summary>
        /// Reactions left. With the default of 1, only the first qualifying hit reacts.
        /// </summary>
        public int reactTimes = 1;
        /// <summary>
        /// Shared by every instance, and created on the first scene setup that finds it null.
        /// </summary>
        private static GameObject folder;

        #region SceneBehaviour
        public override bool IS_UPDATE_RECEIVER => false; //we'll manually update through decal reaction system

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            
            if (NullChecks.isNull(folder))
                folder = LazyInit.FindOrInitObjectInGameplayFolder("TerrainReaction");
        }
        #endregion
        
        public void React(MapDamageValues dmgValues, bool isSilent)
        {
            if (reactTimes <= 0)
                return;

            if (NullChecks.isNull(dmgValues))
                return;
            
            // Example: damage 0.05 with trample 0.3 still reacts when reactToTrample is set.
            if ((reactionParams.reactToDamage && dmgValues.damage > 0.1f) ||
                (reactionParams.reactToTrample && dmgValues.trample > 0.1f)) //passing at least 10% damage
            {
                // A silent reaction still uses up one of the remaining reactions.
                reactTimes -= 1;
            
                if (isSilent == false)
                {
                    ReactSound();
                    ReactParticles();
                }
            }
        }

        private void ReactSound()
        {
            if (reactionParams.sounds.IsNullOrEmpty() == false)
            {
                if (NullChecks.isNull(SoundEffectsManager.active))
                    return;
                
                var sound = reactionParams.sounds.GetRandom();
                SoundEffectsManager.active.PlaySound(sound, transform.position, true); 
            }
        }

        private void ReactParticles()
        {
            if (reactionParams.particles.IsNullOrEmpty() == false)
            {
                if (NullChecks.isNull(PoolsManager.active))
                    return;

                if (NullChecks.isNull(transform))
                    return;
                
                if (NullChecks.isNull(folder))
                    return;
                
                for (int i = 0; i < reactionParams.particles.Count; i++)
                {
                    var particleSys = PoolsManager.Instantiate(reactionParams.particles[i], transform.position, transform.rotation);
                    // Spawned effects go under the shared folder rather than under the prop.
                    particleSys.transform.SetParent(folder.transform);
                }
            }
        }
        
        public static GameObject MakePropReactGO(IChunkable chunkable, Matrix4x4 trs)
        {
            var newGO = new GameObject(chunkable.distribName + "PropReactionInstance");
            newGO.layer = GLOBALS.LAYER_PROPREACTION_BIT_OFFSET; //Backdrop layer
            newGO.transform.SetPositionAndRotation(trs._T(), trs._R());
            // Position and rotation come from trs, while its scale becomes the box size. The
            // transform itself keeps unit scale.
            newGO.AddComponent<BoxCollider>().size = trs._S();
            newGO.AddComponent<PropReactionCore>().reactionParams = chunkable.propReactionParams;

            return newGO;
        }
    }
}
