/*
 * Asset for a sensor tac aid. Its affected area is the sensor's maximum vision range and it takes
 * effect as soon as the warm-up ends. SpawnTacAid builds the GameObject with a
 * SensorTacAidController tied to this asset and the caller, and Prewarm pools two effect
 * instances.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Vision;
using UnityEngine;

namespace meldefen.Regiments.TacAids
{
    [CreateAssetMenu(menuName = "Gameplay/TacAid/Sensor TacAid")]
    public class SensorTacAidParameters : TacAidParametersBase
    {
        /// <summary>
        /// Seconds the sensor stays active after warm-up, 1 to 120 in the inspector.
        /// </summary>
        [Range(1, 120)] public float sensorLifetime = 15;
        public SensorParameters sensorParameters;

        public eIdentification identType;
        public GameObject effectPrefab;

        public override float affectedArea { get { return sensorParameters.maxVisionRange; } }
        public override float timeOnTarget { get { return warmUpTime; } }

        public override AbstractTacAidController SpawnTacAid(Vector3 position, Commander caller)
        {
            SensorTacAidController sensorTacAidController = new GameObject("TacAid_" + name)
            {
                transform = { position = position }
            }.AddComponent<SensorTacAidController>();

            sensorTacAidController.caller = caller;
            sensorTacAidController.SetParameters(this);

            return sensorTacAidController;
        }

        public override void Prewarm()
        {
            PoolsManager.active.LazilyInitializeNewPool(effectPrefab, 2);
        }
    }
}
