/*
 * Orbit camera for an intro screen that circles targetTransform, driven by mouse drag and scroll
 * wheel. Each frame it places itself on the orbit, adds a height offset and turns to look at the
 * target. Yaw is free, while pitch and distance are clamped to inspector ranges.
 */
using UnityEngine;

namespace meldefen.Regiments.Cameras
{
	public class IntroScreenCamera : MonoBehaviour
	{
		private void Start()
		{
			// Start sets the orbit at 35° pitch and 130° yaw, at the middle of the distance range.
			this.cam = base.GetComponent<Camera>();
			this.cameraTransform = base.transform;
			this.eulerX = 35f;
			this.eulerY = 130f;
			this.curDistance = this.distanceRange.average;
		}

		private void Update()
		{
			// distanceScale and pitchScale are fixed at 1, so distance and pitch limits come
			// straight from the ranges.
			float distanceScale = 1f;
			float heightOffset = this.camHeightOffset;
			Vector3 position = this.targetTransform.position;
			float minDistance = this.distanceRange.floor * distanceScale;
			float maxDistance = this.distanceRange.ceil * distanceScale;
			float pitchScale = 1f;
			
			this.cam.fieldOfView = this.fov;
			if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
			{
				// Vertical mouse movement changes eulerX (pitch), horizontal changes eulerY (yaw),
				// each at half the sensitivity.
				this.eulerX += Input.GetAxis(MOUSE_Y) * this.mouseSensitivity / 2f;
				this.eulerY += Input.GetAxis(MOUSE_X) * this.mouseSensitivity / 2f;
				// Pitch is clamped with eulerYRange; with defaults it stays between 15 and 50
				// degrees.
				this.eulerX = Mathf.Clamp(this.eulerX, this.eulerYRange.floor * (1f/pitchScale), this.eulerYRange.ceil * pitchScale);
			}
			// A positive wheel axis moves the camera closer; at sensitivity 10 an axis value of
			// 0.1 shortens the distance by 1.6.
			this.curDistance -= Input.GetAxis(MOUSE_WHEEL) * this.mouseSensitivity * 1.6f;
			this.curDistance = Mathf.Clamp(this.curDistance, minDistance, maxDistance);
			// Vector3.back rotated by pitch and yaw and scaled by distance gives the offset from
			// the target; at pitch 0 and yaw 0 the camera sits curDistance along -z.
			Vector3 orbitOffset = Quaternion.Euler(this.eulerX, this.eulerY, 0f) * Vector3.back * this.curDistance;
			this.cameraTransform.position = position + orbitOffset + Vector3.up * heightOffset;
			// The direction is taken after the height offset is added, so the camera looks
			// slightly down at the target point.
			this.cameraTransform.rotation = Quaternion.LookRotation(position - this.cameraTransform.position);
		}

		public float mouseSensitivity = 10f;

		public float fov = 20f;

		public FloatRange distanceRange = new FloatRange(15f, 50f);

		public FloatRange eulerYRange = new FloatRange(15f, 50f);

		public float camHeightOffset = 2f;

		public Transform targetTransform;

		private Camera cam;

		private Transform cameraTransform;

		private float eulerX;

		private float eulerY;

		private float curDistance;

		public bool inputLockActive;

		private const string MOUSE_X = "Mouse X";

		private const string MOUSE_Y = "Mouse Y";

		private const string MOUSE_WHEEL = "Mouse ScrollWheel";
	}
}
