using UnityEngine;

namespace meldefen.Regiments.Audio
{
	[RequireComponent(typeof(AudioListener))]
	public class ListenerController : GlobalBehaviour
	{
		private bool followCam;

		private AudioListener listener;
		private Camera mainCam;

		private void Start()
		{
			listener = GetComponent<AudioListener>();
		}

		private void Update()
		{
			if (followCam)
			{
				// The listener follows the main camera only between scene setup and unloading, and
				// waits at the origin otherwise.
				listener.transform.position = mainCam.transform.position;
				// The 180 degree turn about Y reverses left and right compared with the camera.
				listener.transform.rotation = mainCam.transform.rotation * Quaternion.Euler(0f, 180f, 0f);
			}
			else
			{
				listener.transform.position = Vector3.zero;
			}
		}

		protected override void OnSceneSetUp()
		{
			base.OnSceneSetUp();
			mainCam = CameraMarkerManager.GetCamera(eCameraMarkers.Main);
			followCam = true;
		}

		protected override void OnSceneUnloading()
		{
			base.OnSceneUnloading();
			followCam = false;
		}
	}
}
