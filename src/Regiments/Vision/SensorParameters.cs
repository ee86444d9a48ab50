/*
 * Sensor tuning asset. The gameplay range is the stored distance times a global override, while
 * the displayed range applies a separate scaling and rounds the result.
 */
using System;
using UnityEngine;

namespace meldefen.Regiments.Vision {
	[CreateAssetMenu(menuName = "Gameplay/Platoon/SensorParameters")]
	public class SensorParameters : ScriptableObject {
		[SerializeField] float maxVisionDistance = 800;
		public float maxVisionRange => maxVisionDistance * GLOBALOVERRIDES.VISRANGE_MOD;
		public float displayVisionRange => Mathf.Round(maxVisionDistance * GLOBALS.FAKE_RANGE_SCALING);

		public float obstacleDetectionDistance = 100;

		[Space(3)]
		[Range(0, 3)]
		public float idSpeedMult = 1;

		[Space(3)]
		[Range(0, 3)]
		public float noiseDetectMult = 1;
	}
}
