/*
 * Runs a temporary sensor. StartTacAid plays the placement sound, spawns the target visual and
 * starts SensorLifecycle. After the warm-up, the visual is returned to its pool and sensor and
 * identification components are added to this object for the caller's side. An effect is shown
 * only when the caller is on the active player's side. After sensorLifetime, the effect is
 * released and the object is destroyed along with its added components. SetParameters must run
 * first.
 */
using meldefen.Regiments.GUI.WorldGUI.TacAid;
using meldefen.Regiments.Vision;
using System.Collections;
using UnityEngine;

namespace meldefen.Regiments.TacAids
{
    public class SensorTacAidController : AbstractTacAidController
    {
        SensorTacAidParameters parameters;
        GameObject targetInstance;
        GameObject effectsInstance;
        TacAidSensor sensor;
        TacAidIdentificator ider;
        public void SetParameters(SensorTacAidParameters parameters)
        {
            this.parameters = parameters;
        }

        public override void StartTacAid()
        {
            PlayPlacementSound(parameters.placeSound);
            targetInstance = SpawnTarget(parameters.targetPrefab, parameters).gameObject;
            
            StartCoroutine(SensorLifecycle());
        }

        IEnumerator SensorLifecycle()
        {
            yield return new WaitForSeconds(doInstant ? 0 : parameters.warmUpTime);

            //destroy the target visual and replace with a smaller sensor visual
            if (targetInstance != null) { PoolsManager.ReleaseInstance(parameters.targetPrefab, targetInstance); }

            sensor = gameObject.AddComponent<TacAidSensor>();
            sensor.Setup(parameters.sensorParameters, transform.position, caller.side);

            ider = gameObject.AddComponent<TacAidIdentificator>();
            // The identificator is bound to the sensor just created, so it must follow the
            // sensor's Setup.
            ider.Setup(sensor, parameters.identType);

            effectsInstance = SpawnSensorEffect();

            yield return new WaitForSeconds(parameters.sensorLifetime);

            // The effect is null for sides other than the active player's, so this release is
            // skipped for them.
            if (effectsInstance != null) { PoolsManager.ReleaseInstance(parameters.effectPrefab, effectsInstance); }

            Destroy(gameObject);
        }

        GameObject SpawnSensorEffect()
        {
            GameObject inst = null;

            if (caller.side == GameQueries.activePlayer.side)
            {
                inst = PoolsManager.Instantiate(parameters.effectPrefab, transform.position, Quaternion.identity, null);
                // The effect's duration matches the sensor lifetime so that both end together.
                inst.GetComponent<TacAidTargetEffects>().SetDuration(parameters.sensorLifetime);
            }
                
            return inst;
        }
    }
}
