/*
 * Sensor at a fixed point for one side. Aircraft are always reported in direct sight; other
 * targets are judged only by horizontal distance against maxVisionRange, with no line-of-sight
 * cast.
 */
using meldefen.Regiments.Vision;
using UnityEngine;

namespace meldefen.Regiments.Vision {
	public class TacAidSensor : BaseSensor, ISensor {
		protected eSides _side;
		protected Vector3 position;
		protected override eSides side => _side;


		public void Setup(SensorParameters sensorParams, Vector3 position, eSides side) {
			this.sensorParams = sensorParams;
			_side = side;

			this.position = position;

			// Init runs only after the parameters, side and position are set.
			Init();
		}

		protected override void UpdateReport(VisibilityReport report) {
			var target = report.visEnt;

			if(report.visEnt.visType == eTargetType.Aircraft) {
				report.visibility = eVisibility.DirectLOS;
				report.losCast = null;
				return;
			}


			// Both points get 6 units of height, but only horizontal distance is compared, so that
			// height does not change the outcome.
			var origin = position.PositiveY() + Vector3.up * 6;
			var targetVec = (target.spottable.GetPosition().PositiveY() + Vector3.up * 6);

			if(origin.HorizontalDistance(targetVec) <= this.sensorParams.maxVisionRange) {
				report.visibility = eVisibility.DirectLOS;
				report.losCast = null;
				return;
			} else {
				report.visibility = eVisibility.NoLOS;
				report.losCast = null;
			}
		}
	}
}
