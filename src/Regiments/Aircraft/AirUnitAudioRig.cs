/*
 * Asset that groups the four sound settings an air unit uses: flight, rumble, flare burst and
 * death in the air.
 */
namespace meldefen.Regiments.Aircraft {
    
    using Audio;
    using UnityEngine;
    
    [CreateAssetMenu(menuName = "Gameplay/TacAid/AirUnitAudioRig")]
    public class AirUnitAudioRig : ScriptableObject {
        public SoundParameters flySound;
        public SoundParameters rumbleSound;
        public SoundParameters flaresBurstSound;
        public SoundParameters airDeathSound;
    }
}
