/*
 * Turns a group move order into one destination per platoon. Forward platoons and rear platoons
 * each form their own line. The rear line is placed 50 units behind the forward line along the
 * order's facing. Inside each line, formation slots are matched to platoons by ordering both along
 * a line, so a platoon on one side of the group gets a slot on the same side at the destination.
 * Each destination is height-aligned and checked for reachability.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Formations;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.UserActions.Move {
    public class GroupDestinationMaker {
        private WPUtils.PltCommandSorter sorter;

        public GroupDestinationMaker() {
            sorter = new WPUtils.PltCommandSorter();
        }

        public List<PltDestination>
            GetDestinations(List<PlatoonCore> plts, Vector3 to, Quaternion rot, float formWidth) {
            // This removes null platoons from the caller's list itself, then works on a sorted
            // copy.
            plts.RemoveAll(p => NullChecks.IsNull(p));
            plts = plts.OrderBy(p => p, sorter).ToList();
            List<PlatoonCore> forwards = plts.Where(p => p.IsRearPlatoon() == false).ToList();
            List<PlatoonCore> rears = plts.Where(p => p.IsRearPlatoon()).ToList();
            var subgroups = new List<PltDestination>();
            subgroups.AddRange(GetLineDestinations(forwards, to, rot, formWidth));
            // The 50-unit step back is used only when forward platoons exist; without them, the
            // rear platoons take the front position.
            var offset = forwards.Count == 0 ? Vector3.zero : rot * Vector3.forward * 50;
            subgroups.AddRange(GetLineDestinations(rears, to - offset, rot, formWidth));
            return subgroups;
        }

        /// <summary>
        /// Computes the same two-line layout as raw points, with no null removal, sorting, height
        /// alignment or reachability check. An empty group adds no points.
        /// </summary>
        public List<Vector3> GetMovePoints(List<PlatoonCore> plts, Vector3 to, Quaternion rot, float formWidth) {
            List<PlatoonCore> forwards = plts.Where(p => p.IsRearPlatoon() == false).ToList();
            List<PlatoonCore> rears = plts.Where(p => p.IsRearPlatoon()).ToList();
            Formations.LineFormation formation = new Formations.LineFormation(forwards.Count);
            formation.SetFormationOrigin(to, rot, Vector3.one * formWidth);
            var offset = forwards.Count == 0 ? Vector3.zero : rot * Vector3.forward * 50;
            Formations.LineFormation rearFormation = new Formations.LineFormation(rears.Count);
            rearFormation.SetFormationOrigin(to - offset, rot, Vector3.one * formWidth);
            List<Vector3> points = new List<Vector3>();
            if (forwards.Count > 0)
                points.AddRange(formation.GetVector3s(forwards.Count));
            if (rears.Count > 0)
                points.AddRange(rearFormation.GetVector3s(rears.Count));
            return points;
        }

        private List<PltDestination>
            GetLineDestinations(List<PlatoonCore> plts, Vector3 to, Quaternion rot, float formWidth) {
            to = to._XZ();
            // p1 and p2 are the ends of the destination line, formWidth to either side of the
            // centre along the order's right direction.
            var p1 = to + rot * Vector3.right * formWidth;
            var p2 = to - rot * Vector3.right * formWidth;
            Formations.LineFormation formation = new Formations.LineFormation(plts.Count);
            formation.SetFormationOrigin(to, rot, Vector3.one * formWidth);
            List<LinkedPos> unsortedLinkedList = new List<LinkedPos>();
            //making fixed link to initial group formation positions
            for (int i = 0; i < plts.Count; i++)
                unsortedLinkedList.Add(new LinkedPos(i, formation.GetPoint(i).position));
            //now clarifying order we want groups formation be built
            var unsortedLinkedListSorter = new LinkedSorter(p1);
            // The sorter puts the farthest slot from p1 first, so slots run from the p2 end toward
            // p1.
            unsortedLinkedList.Sort(unsortedLinkedListSorter);

            // The platoons' current line runs through their centre of mass and faces the
            // destination, with ends p3 and p4. flip is set when p3 to p4 points against p1 to p2,
            // and then the platoons are ordered from p4 so the two lines are matched the same way
            // round.
            var lineCenter = Math3d.Queries.GetCenterOfMass(plts)._XZ();
            var lineRot = WPUtils.HorizontalLookAt(to - lineCenter);
            var p3 = lineCenter + lineRot * Vector3.right * formWidth;
            var p4 = lineCenter - lineRot * Vector3.right * formWidth;
            var flip = Vector3.Dot((p4 - p3).normalized, (p2 - p1).normalized) < 0f;
            List<LinkedPos> linkedList = new List<LinkedPos>();
            //making distances to our blueprint line
            for (int i = 0; i < plts.Count; i++)
                linkedList.Add(new LinkedPos(i, Math3d.Queries.ProjectPointOnSegment(p3, p4, plts[i].positionXZ)));
            //now sorting to understand which plt is closer to our destination line
            var linkedListSorter = new LinkedSorter(flip ? p4 : p3);
            linkedList.Sort(linkedListSorter);

            var subgroups = new List<PltDestination>();
            // The i-th slot goes to the i-th platoon. Example without flip: A lies near p3 and B
            // near p4. B comes first and gets the slot nearer p2, and A gets the slot nearer p1,
            // which is on A's side.
            for (int i = 0; i < unsortedLinkedList.Count; i++) {
                var plt = plts[linkedList[i].pltID];
                var movePointO = unsortedLinkedList[i].point;
                // The slot is aligned to the terrain height, and the platoon's own path decides
                // whether it can reach the point.
                var movePoint = MapHeightQueries.GetAlignedPosition(movePointO, false);
                var reachable = plt.path.IsReachable(movePoint);
                subgroups.Add(new PltDestination(plt, movePoint, reachable));
            }

            return subgroups;
        }

        /// <summary>
        /// Sorts from the largest XZ distance to the reference point down to the smallest; equal
        /// distances compare as 0.
        /// </summary>
        public class LinkedSorter : IComparer<LinkedPos> {
            public Vector3 refPoint;

            public LinkedSorter(Vector3 refPoint) {
                this.refPoint = refPoint;
            }

            public int Compare(LinkedPos posA, LinkedPos posB) {
                if (refPoint.XZDistTo(posA.point) < refPoint.XZDistTo(posB.point)) return 1;
                if (refPoint.XZDistTo(posA.point) > refPoint.XZDistTo(posB.point)) return -1;
                return 0;
            }
        }

        public class LinkedPos {
            public int pltID;
            public Vector3 point;

            public LinkedPos(int pltID, Vector3 point) {
                this.pltID = pltID;
                this.point = point;
            }
        }
    }
}
