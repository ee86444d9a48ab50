/*
 * Asset pairing the sound parameters a unit uses while moving and while idle.
 */
using meldefen.Regiments.Audio;
using UnityEngine;

namespace meldefen.Regiments.Units.Rigging
{
    [CreateAssetMenu(menuName = "Rigs/UnitAudioRig")]
    public class UnitAudioRig : ScriptableObject
    {
        public SoundParameters moveSound;
        public SoundParameters idleSound;
    }
}
