/*
 * Places procedural defender obstacle lines between the objectives and the attackers. The number
 * of lines grows with difficulty. Each line is laid across a direction blended from the overall
 * heading from defender to attacker and the heading from a random objective to its nearest
 * attacker spawn. Lines already placed are kept so that new ones try not to lie within 75 units of
 * them. Zones are read through the nexus, so Init must run and the zones must exist before
 * MakeObstacles.
 */
using meldefen.Math3d;
using MoreLinq;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class AtkObstaclesPlacer : MonoBehaviour
    {
        private AtkInitNexus nexus;

        public void Init(AtkInitNexus nexus)
        {
            this.nexus = nexus;
        }

        public void MakeObstacles(AtkPA mpa)
        {
            var par = nexus.parameters.obstacleParams;
            GenerateObstacles(par);
        }

        private void GenerateObstacles(ObstacleParameters parameters)
        {
            int count = nexus.parameters.procObstacleLinesCount;
            // Difficulties without a case add nothing; with the default count of 2, Hard gives 4
            // lines.
            switch(nexus.gmSetup.difficulty)
            {
                case eModeDifficulty.Medium: count += 1; break;
                case eModeDifficulty.Hard:   count += 2; break;
                case eModeDifficulty.Master: count += 3; break;
            }

            // Prefers objectives whose defender reach is not Natural, and falls back to all
            // objectives when none qualify.
            var objs = nexus.zoneManager.objectives.Where(z => z.core.GetReach(nexus.gmSetup.defender) != eZoneReach.Natural).ToList();
            if (objs.IsNullOrEmpty())
                objs = nexus.zoneManager.objectives.ToList();


            Vector3 atkCenter = nexus.zoneManager.atkSpawns.Select(z => z.core.position).GetCenterOfMass();
            Vector3 defCenter = objs.Select(z => z.core.position).GetCenterOfMass();

            // The heading points from the chosen objectives' center of mass toward the attacker
            // spawns' center.
            Quaternion orientation = WPUtils.LookRotation(atkCenter - defCenter);

            List<MPath> lines = new List<MPath>();
            for (int i = 0; i < count; i++)
            {
                GenerateLine(parameters, objs, orientation, lines);
            }
        }

        private void GenerateLine(ObstacleParameters parameters, List<ObjectiveZone> zones, 
            Quaternion orientation, List<MPath> lines)
        {
            var zone = zones.GetRandom();
            var closestAtkZone = nexus.zoneManager.atkSpawns.MinBy(s => s.core.position.XZDistTo(zone.core.position));
            float distToAtk = closestAtkZone.core.position.XZDistTo(zone.core.position);

            // Lerp at .33 turns a third of the way from the overall heading toward this
            // objective's own heading to its nearest attacker spawn.
            Vector3 oFwd = Quaternion.Lerp(orientation, WPUtils.LookRotation(closestAtkZone.core.position - zone.core.position), .33f) * Vector3.forward;
            // The push stays at least 400 units short of the nearest spawn: at 700 away the cap is
            // 300, so a random 380 becomes 300; under 400 the distance turns negative and the
            // point moves back past the objective.
            float dist = Mathf.Min(distToAtk - 400, UnityEngine.Random.Range(200f, 450f));
            Vector3 point = Vector3.zero;
            // Up to six tries for a point more than 75 units from every earlier line; if all fail,
            // the last try is used.
            for (int j = 0; j <= 5; j++)
            {
                point = zone.core.position.RandomizeCircular(250) + oFwd * dist;
                point = point.RandomizeCircular(150);
                if (!lines.Exists(l => l.GetDistanceTo(point) <= 75))
                    break;
            }

            float length = nexus.parameters.obstacleLineLengths.randomValue;
            List<Vector3> lineOfPositions = new List<Vector3>();
            // The ends sit half the length to either side, so the line runs across oFwd.
            Vector3 v1 = point + oFwd.GetNormOrtoLeft() * (length / 2);
            Vector3 v2 = point + oFwd.GetNormOrtoRight() * (length / 2);

            // The three middle points are jittered by a quarter of the length, capped at 65: a 200
            // line gets 50, a 300 line gets 65.
            float offsetMagnitude = Mathf.Min(length / 4, 65);
            lineOfPositions.Add(v1);
            lineOfPositions.Add(Vector3.Lerp(v1, v2, 0.25f).RandomizeCircular(offsetMagnitude));
            lineOfPositions.Add(Vector3.Lerp(v1, v2, 0.50f).RandomizeCircular(offsetMagnitude));
            lineOfPositions.Add(Vector3.Lerp(v1, v2, 0.75f).RandomizeCircular(offsetMagnitude));
            lineOfPositions.Add(v2);

            var lineOfLines = new MPath(lineOfPositions, false);
            lines.Add(lineOfLines);

            ObstacleMaker.MakeObstacles(lineOfLines, nexus.gmSetup.defender, parameters);
        }
    }
}
