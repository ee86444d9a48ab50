/*
 * Gives each unit of a platoon a formation slot that follows the platoon, with an offset that
 * drifts slowly while the platoon moves. OnCustomSpawnInit must run first. It sizes the per-slot
 * noise arrays to the maximum unit count, creates a child object that follows the platoon's mover,
 * and builds the preset formation. Every Update advances the noise and re-centres the formation on
 * the platoon's flat position, with identity rotation and a uniform scale of formationWidth. Units
 * then ask for their slot by index, with or without the noise.
 */
namespace meldefen.Regiments.Platoons
{
    using Formations;
    using UnityEngine;

    public class PlatoonAnchors : PlatoonBaseClass
    {
        public PltPresetFormation formation { get; protected set; }
        private const float moveNoiseMin = -5f;
        private const float moveNoiseMax = 5f;
        private const float fluctPeriod = 8f;
        private const float closeSpeed = 0.8f;
        /// <summary>
        /// Per-slot offsets currently applied. Each moves toward its targetMoveNoise, which is
        /// redrawn when that slot's fluctTimeRemaining reaches zero.
        /// </summary>
        public Vector3[] curMoveNoise;
        public Vector3[] targetMoveNoise;
        private float[] fluctTimeRemaining;

        public void OnCustomSpawnInit(Vector3 position, Quaternion rotation, int maxUnitCount)
        {
            curMoveNoise = new Vector3[maxUnitCount];
            targetMoveNoise = new Vector3[maxUnitCount];
            fluctTimeRemaining = new float[maxUnitCount];

            var forigin = new GameObject(platoon.name + " Formation")
            {
                transform =
                {
                    position = position._XZ(),
                    rotation = rotation,
                    parent = transform
                }
            };
            var ft = forigin.AddComponent<MoverFollowingTransform>();
            ft.mover = movement.mover;

            //Create Formation
            formation = new PltPresetFormation(maxUnitCount);
            formation.SetFormationOrigin(position._XZ(), Quaternion.identity, Vector3.one * parameters.formationWidth);
        }

        public void Update()
        {
            UpdateNoise();
            formation.SetFormationOrigin(positionXZ, Quaternion.identity, Vector3.one * parameters.formationWidth);
        }

        private void UpdateNoise()
        {
           
            float mS = platoon.movement.mover.actualSpeed;
            
            for (int i = 0; i < formation.capacity; i++)
            {
                fluctTimeRemaining[i] = Mathf.Max(0.0f, fluctTimeRemaining[i] - Time.deltaTime);
                // New noise is drawn only while the platoon moves faster than 1. At rest the
                // timers still expire, but the targets keep their values.
                if (fluctTimeRemaining[i] <= 0.0f && mS > 1f)
                {
                    // The next redraw comes after 1.6 to 8 seconds.
                    fluctTimeRemaining[i] = Random.Range(0.2f * fluctPeriod, fluctPeriod);
                    // The offset lies along the platoon's forward axis, up to 5 ahead or behind,
                    // so units drift back and forth rather than sideways.
                    targetMoveNoise[i] = platoon.forward * Random.Range(moveNoiseMin, moveNoiseMax);
                }
                // The step rate is the lower of 0.8 and the current speed. At speed 0 the offset
                // stops changing; at speed 0.5 it moves 0.5 per second.
                float max = Mathf.Min(closeSpeed, mS);
                curMoveNoise[i] = Vector3.MoveTowards(curMoveNoise[i], targetMoveNoise[i], max * Time.deltaTime);
            }
        }

        //Get position for unit index with noise
        public FormationPoint GetFormationPoint(int index)
        {
            
            // index must be below the maxUnitCount given to OnCustomSpawnInit, which is the length
            // of the noise arrays.
            Vector3 noise = curMoveNoise[index];

            FormationPoint fp = formation.GetPoint(index);
            return new FormationPoint(fp.position + noise, fp.rotation);
        }

        //Get position for unit index without noise
        public FormationPoint GetFormationPointAsIs(int index)
        {
            // Builds the transform directly from the current position instead of relying on the
            // origin set in Update.
            return formation.GetPoint(index, Matrix4x4.TRS(positionXZ, Quaternion.identity, Vector3.one * parameters.formationWidth));
        }

        //Gizmos
        private void OnDrawGizmos()
        {
            for (int i = 0; i < platoon.unitCount; i++)
            {
                // Slots are looked up by each unit's indexInPlt, not by its place in the units
                // list. Green marks the slot and yellow marks the slot plus its noise.
                Vector3 pos3d = GetFormationPointAsIs(platoon.units[i].indexInPlt).position;
                Vector3 noise = curMoveNoise[platoon.units[i].indexInPlt];
                Visualizer.primitives(eVisType.Gizmo).Circle(pos3d, Color.green, 3);
                Visualizer.primitives(eVisType.Gizmo).Circle(pos3d + noise, Color.yellow, 3);
            }
        }
    }
}
