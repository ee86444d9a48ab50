/*
 * Burst job data for testing platoons against obstacles. Platoon and obstacle snapshots are copied
 * into plain structs, and an IJobFor writes, for each platoon index, whether any enemy-side
 * obstacle affects it, the strongest effect and its index, and whether an actual obstacle is among
 * them. The effect depends on being within the obstacle's XZ radius and on where the obstacle lies
 * relative to the platoon's movement direction.
 */
using meldefen.Regiments;
using meldefen.Regiments.Platoons;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
namespace meldefen.Regiments
{
    public static class ObstaclesManagerJobs
    {
        public struct PltData
        {
            public Vector3 position;
            public Vector3 forward;
            public int side;

            public PltData(PlatoonCore plt)
            {
                position = plt.position;
                forward = plt.moveDirection;
                // Sides are stored as ints; IsInside compares them directly, so an obstacle on the
                // platoon's own side never counts.
                side = (int)plt.side;
            }
        }

        public struct ObstacleData
        {
            public Vector3 position;
            public float radius;
            public int side;
            public bool isActualObstacle;

            public ObstacleData(IObstacle obstacle)
            {
                position = obstacle.position;
                radius = obstacle.radius;
                side = (int)obstacle.side;
                isActualObstacle = obstacle.isActualObstacle;
            }
        }

        public struct OutputData
        {
            public bool isInside;
            public float obstacleVal;
            public int maxObstacleID;
            public bool hasActualObstacle;

            public OutputData(bool isInside, float obstacleVal, int maxObstacleID, bool hasActualObstacle)
            {
                this.isInside = isInside;
                this.obstacleVal = obstacleVal;
                this.maxObstacleID = maxObstacleID;
                this.hasActualObstacle = hasActualObstacle;
            }
        }

        [BurstCompile]
        public struct ObstacleUpdateJob : IJobFor
        {
            [ReadOnly]
            private NativeArray<PltData> platoons;
            [ReadOnly]
            private NativeArray<ObstacleData> obstacles;

            /// <summary>
            /// The constructor leaves both counts at zero; Execute tests only the first
            /// obstaclesCount obstacles, so that field must be set before scheduling, or every
            /// output reports no obstacle.
            /// </summary>
            public int pltCount;
            public int obstaclesCount;

            [WriteOnly]
            private NativeArray<OutputData> outputs;

            public ObstacleUpdateJob(NativeArray<PltData> platoons, NativeArray<ObstacleData> obstacles, NativeArray<ObstaclesManagerJobs.OutputData> outputs)
            {
                this.platoons = platoons;
                pltCount = 0;
                this.obstacles = obstacles;
                this.obstaclesCount = 0;
                this.outputs = outputs;
            }

            public void Execute(int index)
            {
                PltData plt = platoons[index];
                bool isInside = false;
                bool hasActualObstacle = false;
                float obstacleValue = 0;
                // -1 marks that no obstacle affected the platoon.
                int maxObstacleID = -1;

                for (int i = 0; i < obstaclesCount; i++)
                {
                    if (IsInside(plt, obstacles[i], out float affectVal))
                    {
                        isInside = true;
                        if (obstacles[i].isActualObstacle)
                        {
                            hasActualObstacle = true;
                        }
                        // The strict comparison keeps the earlier obstacle when two give the same
                        // value.
                        if (affectVal > obstacleValue)
                        {
                            maxObstacleID = i;
                            obstacleValue = affectVal;
                        }
                    }
                }

                outputs[index] = new OutputData(isInside, obstacleValue, maxObstacleID, hasActualObstacle);
            }

            private bool IsInside(PltData pltData, ObstacleData obstacle, out float affectVal)
            {
                affectVal = 0;
                if (pltData.side == obstacle.side)
                {
                    return false;
                }

                if (pltData.position.XZDistTo(obstacle.position) <= obstacle.radius)
                {
                    // Vector3.Normalize returns zero for near-zero vectors, so a platoon with no
                    // move direction, or one standing on the obstacle centre, gets dot 0 and full
                    // effect.
                    var normforward = Vector3.Normalize(pltData.forward);
                    var normpos = Vector3.Normalize(obstacle.position - pltData.position);

                    float dot = Vector3.Dot(normforward, normpos);
                    // Lerp from 0 to 1 returns its factor unchanged, so the effect is 0 when dot
                    // is -0.5 or lower (obstacle more than 120 degrees off the heading), 1 when
                    // dot is 0 or above, and 0.5 at -0.25.
                    var angleFactor = Mathf.Lerp(0f, 1f, Mathf.InverseLerp(-0.5f, 0f, dot));
                    affectVal = Mathf.Max(affectVal, angleFactor);
                }

                // An obstacle within range but behind the platoon yields zero and is treated as
                // not inside.
                return affectVal != 0;
            }
        }
    }
}
