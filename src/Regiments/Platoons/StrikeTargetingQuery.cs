/*
 * Scores candidate strike centres for a tactical aid by weighing enemies against friendly units.
 * Given a target platoon or a point, it uses the targeting manager's data to predict where tracked
 * platoons will be after the prediction time. It then samples a few random points around the
 * reference point, adds the point itself, and values each candidate. A candidate's value is the
 * worth of enemy positions inside a square zone minus five times the worth of allied positions.
 * The highest-valued candidate is returned; the allied and enemy lists are rebuilt on every query.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using MoreLinq;
using System;

/* EMW neccassarily needs a unified targeting informations system
 * which will systematically collect all needed dataand then query it for other units.
 * The informations in most cases are optional and will only provide bonus to TA targeting.
 * 
 * StrikeTargetingQuery uses metadata to find optimal positions and other need data
 * StrikeTargetData provides access to platoon targeting metadata
 */
namespace meldefen.Regiments.Platoons
{
    public struct StrikeQueryPosition
    {
        public Vector3 position;
        public float value;

        public StrikeQueryPosition(Vector3 position, float value)
        {
            this.position = position;
            this.value = value;
        }
    }

    public class StrikeTargetingQuery
    {
        private int monteCarloPositions;
        private float monteCarloRadius;

        private List<StrikeQueryPosition> alliedSQPs;
        private List<StrikeQueryPosition> enemySQPs;

        private eSides callerSide;

        public StrikeTargetingQuery(eSides callerSide, float monteCarloRadius, int monteCarloPositions = 3)
        {
            this.callerSide = callerSide;
            this.monteCarloPositions = monteCarloPositions;
            this.monteCarloRadius = monteCarloRadius;
        }

        /// <summary>
        /// Aims at the target's predicted position when the manager tracks it, and otherwise at its
        /// current XZ position.
        /// </summary>
        public StrikeQueryPosition GetOptimalPosition(PlatoonCore target, float strikeZoneRadius, float predictionTime)
        {
            var data = StrikeTargetingManager.active.GetSTDForPlatoon(target);
            
            if (data.IsNotNull())
            {
                var refPoint = data.GetPredictedPosition(predictionTime);
                return this.GetOptimalPosition(refPoint, strikeZoneRadius, predictionTime);
            }

            return this.GetOptimalPosition(target.positionXZ, strikeZoneRadius, predictionTime);;
        }

        public StrikeQueryPosition GetOptimalPosition(Vector3 refPoint, float strikeZoneRadius, float predictionTime)
        {
            // Enemies count only when spotted; allies are all tracked platoons on the caller's
            // side.
            var alliedData = StrikeTargetingManager.active.GetSTDWhere(std => std.platoon.side == callerSide);
            var enemyData = StrikeTargetingManager.active.GetSTDWhere(std => std.platoon.side != callerSide && std.platoon.IsSpotted());
            alliedSQPs = this.GetAlliedSQPs(alliedData, predictionTime);
            enemySQPs = this.GetEnemySQPs(enemyData, predictionTime);

            // The reference point is always added, so the candidate list is never empty; with the
            // default of 3 random points, four candidates are scored.
            var positions = this.GenerateRandomPositions(refPoint);
            positions.Add(refPoint);
            var sqPositions = this.EvaluatePositions(positions, strikeZoneRadius);
            return sqPositions.MaxBy(p => p.value);
        }

        private List<StrikeQueryPosition> GetEnemySQPs(IEnumerable<StrikeTargetData> stds, float predictionTime)
        {
            var output = new List<StrikeQueryPosition>();

            foreach (var std in stds)
            {
                // Value is price scaled by remaining health. For example, price 100 at half health
                // gives 50, which drops to 12.5 if the nonRotMove status is active. Helicopters
                // are multiplied down to zero.
                float strikeValue = std.platoon.parameters.price * std.platoon.health.relativeHP;
                
                if (std.platoon.status.nonRotMoveStatus.isActive)
                {
                    strikeValue *= 0.25f;
                }

                if (std.platoon.parameters.isHelicopter)
                {
                    strikeValue *= 0f;
                }

                output.Add(new StrikeQueryPosition(std.GetPredictedPosition(predictionTime), strikeValue));
            }

            return output;
        }

        private List<StrikeQueryPosition> GetAlliedSQPs(IEnumerable<StrikeTargetData> stds, float predictionTime)
        {
            var output = new List<StrikeQueryPosition>();

            // Each non-helicopter ally adds three points along its predicted path: now, at half
            // the prediction time and at the full time. A zone that covers several of them is
            // penalised once for each.
            foreach (var std in stds)
            {
                if (std.platoon.IsNull())
                    continue;

                if (std.platoon.parameters.isHelicopter)
                    continue;
                
                var value = std.platoon.parameters.price;

                output.Add(new StrikeQueryPosition(std.GetPredictedPosition(predictionTime), value));
                output.Add(new StrikeQueryPosition(std.GetPredictedPosition(predictionTime / 2), value));
                output.Add(new StrikeQueryPosition(std.GetPredictedPosition(0), value));
            }

            return output;
        }

        private List<Vector3> GenerateRandomPositions(Vector3 refPoint)
        {
            return WPUtils.GetRandomPointsInCircleXZ(refPoint, monteCarloRadius, monteCarloPositions);
        }

        private List<StrikeQueryPosition> EvaluatePositions(List<Vector3> positions, float strikeZoneRadius)
        {
            var sqPositions = new List<StrikeQueryPosition>();
            positions.ForEach(p => sqPositions.Add(this.EvaluatePosition(p, strikeZoneRadius)));
            return sqPositions;
        }

        private StrikeQueryPosition EvaluatePosition(Vector3 position, float strikeZoneRadius)
        {
            // The zone is a square with sides twice the radius and infinite height, so vertical
            // position plays no part in containment.
            var strikeZoneSize = Vector3.one._XZ() * strikeZoneRadius * 2;
            strikeZoneSize.y = float.PositiveInfinity;
            var strikeZone = new Bounds(position, strikeZoneSize);

            float value = 0;
            for (int i = 0; i < enemySQPs.Count; i++)
            {
                if (strikeZone.Contains(enemySQPs[i].position))
                    value += enemySQPs[i].value;
            }

            for (int i = 0; i < alliedSQPs.Count; i++)
            {
                if (strikeZone.Contains(alliedSQPs[i].position))
                    value -= alliedSQPs[i].value * 5;
            }

            // Debug drawing only; it does not change the returned value.
            Visualizer.basics(eVisType.DDraw).BoundsXZ(strikeZone, Color.Lerp(Color.red, Color.white, value));
            alliedSQPs.ForEach(p => Visualizer.primitives(eVisType.DDraw).Point(p.position, Color.green, 5));
            enemySQPs.ForEach(p => Visualizer.primitives(eVisType.DDraw).Point(p.position, Color.red, 5));

            return new StrikeQueryPosition(position, value);
        }
    }
}
