/*
 * Obstacle that follows a platoon: position and side are read live from it, the radius is fixed at
 * construction, isActualObstacle is always false, and ReduceBy does nothing, so ObstaclesManager's
 * reduction call leaves it unchanged.
 */
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments
{
    /// <summary>
    /// Not a physical obstacle. Mostly used for impeding certain manoevres
    /// </summary>
    public class ZOCObstacle : IObstacle
    {
        public PlatoonCore platoon;

        public Vector3 position => platoon.position;
        public float radius {
            get;
            protected set;
        }
        public eSides side => platoon.side;
        public bool isActualObstacle => false;

        public ZOCObstacle(PlatoonCore plt, float radius)
        {
            platoon = plt;
            this.radius = radius;
        }

        public void ReduceBy(PlatoonCore plt) { }
    }
}
