/*
 * While a scene is loaded, copies the main camera's position and rotation onto the AudioListener
 * every frame. Outside a scene it parks the listener at the world origin.
 */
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
				listener.transform.position = mainCam.transform.position;
				// The listener takes the camera's rotation, so left and right match the view.
				listener.transform.rotation = mainCam.transform.rotation;
			}
			else
			{
				// Only the position is reset; the rotation keeps its last value.
				listener.transform.position = Vector3.zero;
			}
		}

		protected override void OnSceneSetUp()
		{
			base.OnSceneSetUp();
			// mainCam is assigned only here, and Update reads it only after followCam becomes
			// true.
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
