/*
 * Asset describing an air unit type: its description, audio and visual rigs, and its default hit
 * points, speed, turn speed and crew count.
 */
namespace meldefen.Regiments.Aircraft {
    using UnityEngine;
    using Audio;

    [CreateAssetMenu(menuName = "Gameplay/TacAid/AirUnitParameters")]
    public class AirUnitParameters : ScriptableObject {

        public UnitDescription description;
        
        [Header("Sounds")]
        public AirUnitAudioRig audioRig;
        
        [Header("Visuals")]
        public AirUnitVisualRig visualRig;

        [Header("Parameters")]
        public float hitPoints = 15.0f;
        public float speed = 200.0f;
        public float rotationSpeed = 1.0f;
        public int crewCount = 2;
    }
}
