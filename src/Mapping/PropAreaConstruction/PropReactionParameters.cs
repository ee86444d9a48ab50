/*
 * Asset from the Map/Props menu that PropReactionCore reads. Two flags choose whether damage or
 * trample can trigger a reaction, and it also holds the particle and sound lists.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Audio;

namespace meldefen.Mapping.PropAreaConstruction
{
    [CreateAssetMenu(menuName = "Map/Props/ReactionParameters")]
    public class PropReactionParameters : ScriptableObject
    {
        public bool reactToDamage = true;
        public bool reactToTrample = true;
        
        [Header("All spawned")]
        public List<GameObject> particles;
        [Header("Choosen randomly")]
        public List<SoundParameters> sounds;
    }
}
