/*
 * Pairs a platoon with its destination point and whether its path can reach that point.
 */
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.UserActions.Move {
    public class PltDestination {
        public PlatoonCore plt;
        public Vector3 point;
        public bool isReachable;

        public PltDestination(PlatoonCore plt, Vector3 point, bool reachable = false) {
            this.plt = plt;
            this.point = point;
            this.isReachable = reachable;
        }
    }
}
