/*
 * Scene-singleton orbit camera for the Regipedia showroom, active only while the Regipedia is
 * visible. Each frame it picks distance scale, pitch limits and target offsets from the showroom's
 * diorama type. When input is locked, it only re-clamps distance and repositions on the current
 * orbit. Otherwise it applies mouse drag, scroll wheel and a Shift slowdown, places the camera and
 * turns it toward the target.
 */
using meldefen.Regiments.GUI.PlayerGUI.Regipedia;
using UnityEngine;

namespace meldefen.Regiments.Cameras
{
	public class RegipediaCameraInput : MonoBehaviour
	{
		public static RegipediaCameraInput active
		{
			get
			{
				return ia.instance;
			}
		}

		private void Start()
		{
			this.cam = base.GetComponent<Camera>();
			this.cameraTransform = base.transform;
			// Initial orbit: 35° pitch, 130° yaw, distance at the middle of distanceRange.
			this.eulerX = 35f;
			this.eulerY = 130f;
			this.curDistance = this.distanceRange.average;
		}

		private void Update()
		{
            if (RegipediaTreeView.active.IsRegipediaVisible == false) return;
            float distanceScale = 1f;
			FloatRange pitchRange = this.eulerYRange;
			float heightOffset = this.camHeightOffset;
			Vector3 position = this.targetTransform.position;
			// Air dioramas orbit 2.4 times farther and helicopters 2 times, both with the wider
			// pitch range. Squads orbit 0.8 times as far, with one tenth of the height offset and
			// the target lowered by 0.25. Other types keep the defaults.
			switch (RegipediaShowroom.active.dioramaType)
			{
			case eDioramaType.Air:
				distanceScale = 2.4f;
				pitchRange = this.eulerYAirRange;
				break;
			case eDioramaType.Helo:
				distanceScale = 2f;
				pitchRange = this.eulerYAirRange;
				break;
			case eDioramaType.Squad:
				distanceScale = 0.8f;
				heightOffset *= 0.1f;
				position -= Vector3.up * 0.25f;
				break;
			}
			// With defaults, an Air diorama clamps distance to 36..120 and a Squad to 12..40.
			float minDistance = this.distanceRange.floor * distanceScale;
			float maxDistance = this.distanceRange.ceil * distanceScale;
			// Because pitchScale is 1, the pitch clamp below uses pitchRange exactly as it is.
			float pitchScale = 1f;
			// Holding Left Shift cuts rotation and zoom speed to 40%.
			float speedScale = Input.GetKey(KeyCode.LeftShift) ? 0.4f : 1f;

			// While locked, angles, FOV and rotation stay untouched, but the camera still follows
			// the current distance limits and target, for example after the diorama type changes.
			if (this.inputLockActive)
			{
				this.curDistance = Mathf.Clamp(this.curDistance, minDistance, maxDistance);
				Vector3 orbitOffset = Quaternion.Euler(this.eulerX, this.eulerY, 0f) * Vector3.back * this.curDistance;
				this.cameraTransform.position = position + orbitOffset + Vector3.up * heightOffset;
			}
			else
			{
				this.cam.fieldOfView = this.fov;
				if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
				{
					this.eulerX += Input.GetAxis(MOUSE_Y) * this.mouseSensitivity / 2f * speedScale;
					this.eulerY += Input.GetAxis(MOUSE_X) * this.mouseSensitivity / 2f * speedScale;
					// eulerX is pitch, clamped by pitchRange: -5..60 by default, -25..60 for air
					// and helo.
					this.eulerX = Mathf.Clamp(this.eulerX, pitchRange.floor * (1f/pitchScale), pitchRange.ceil * pitchScale);
				}
				// An axis value of 0.1 at sensitivity 10 with Shift held moves the camera 0.64
				// closer.
				this.curDistance -= Input.GetAxis(MOUSE_WHEEL) * this.mouseSensitivity * 1.6f * speedScale;
				this.curDistance = Mathf.Clamp(this.curDistance, minDistance, maxDistance);
				Vector3 orbitOffset = Quaternion.Euler(this.eulerX, this.eulerY, 0f) * Vector3.back * this.curDistance;
				this.cameraTransform.position = position + orbitOffset + Vector3.up * heightOffset;
				this.cameraTransform.rotation = WPUtils.LookRotation(position - this.cameraTransform.position);
			}
		}

		private static SceneSingletonAccessor<RegipediaCameraInput> ia = new SceneSingletonAccessor<RegipediaCameraInput>(false);

		public float mouseSensitivity = 10f;

		public float fov = 20f;

		public FloatRange distanceRange = new FloatRange(15f, 50f);

		public FloatRange eulerYRange = new FloatRange(-5f, 60f);

		public FloatRange eulerYAirRange = new FloatRange(-25f, 60f);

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
