/*
 * On every frame, sets the configured identification on each entity its sensor reports with any
 * line of sight; Setup must run first because sensor starts null.
 */
using meldefen.Regiments.Vision;


using UnityEngine;

namespace meldefen.Regiments.Vision {
	public class TacAidIdentificator : MonoBehaviour {
		TacAidSensor sensor;
		eIdentification idType;

		public void Setup(TacAidSensor sensor, eIdentification idType) {
			this.sensor = sensor;
			this.idType = idType;
		}

		void Update() {
			for(int i = 0; i < sensor.reportList.Count; i++) {
				var report = sensor.reportList[i];
				if(report.visibility != eVisibility.NoLOS) {
					report.visEnt.spottable.SetIdentification(idType);
				}
			}
		}
	}
}
