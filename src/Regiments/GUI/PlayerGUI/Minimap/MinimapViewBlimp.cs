/*
 * Draws the main camera's visible ground area on the minimap as a quadrilateral, every scene
 * update. Rays are cast through four viewport points onto a horizontal plane through the world
 * origin, and the hits are converted to minimap coordinates. The top edge is then pulled toward
 * the bottom edge by an amount that depends on camera pitch. The results move four corner markers
 * and feed a closed five-point line. OnSceneSetUp finds the camera and checks references, and
 * SceneUpdate does nothing while those checks fail.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace meldefen.Regiments.GUI.PlayerGUI.Minimap
{
	public class MinimapViewBlimp : SceneBehaviour
	{
		#region Components / References

		public RectTransform rectTr;

		public RectTransform[] CameraCorner;
		public UILineRenderer LineRenderer;

		#endregion //Components / References

		#region State

		private Camera cam;
		/// <summary>
		/// Holds five points because the line must return to its start: index 4 repeats index 0.
		/// </summary>
		private Vector2[] cameraViewCorner = new Vector2[5];

		private Plane mapFloor;

		/// <summary>
		/// The viewport rectangle is trimmed vertically to 0.2–0.95 of the screen height. The
		/// constants below can be used here because const values are fixed at compile time.
		/// </summary>
		private Vector3 viewportLeftBottom = new Vector3(0.0f, bottomViewportLimit, 0.0f);
		private Vector3 viewportLeftTop = new Vector3(0.0f, topViewportLimit, 0.0f);
		private Vector3 viewportRightTop = new Vector3(1.0f, topViewportLimit, 0.0f);
		private Vector3 viewportRightBottom = new Vector3(1.0f, bottomViewportLimit, 0.0f);

		private const float bottomViewportLimit = 0.2f;
		private const float topViewportLimit = 0.95f;

		#endregion //State

		protected override void OnSceneSetUp()
		{
			base.OnSceneSetUp();

			cam = CameraMarkerManager.GetCamera(eCameraMarkers.Main, false);
			mapFloor = new Plane(Vector3.up, Vector3.zero);

			// A wrong count is only logged here. SceneUpdate refuses to draw until there are
			// exactly four corners.
			if(CameraCorner.Length != 4)
			{
				Debug.LogErrorFormat("MinimapViewBlimp does not have 4 camera view corners set!");
			}
			if(LineRenderer != null)
			{
				LineRenderer.enabled = true;
			}
			else
			{
				Debug.LogErrorFormat("MinimapViewBlimp does LineRenderer set!");
			}
		}

		protected override void SceneUpdate()
		{
			if(CameraCorner.Length != 4 || LineRenderer == null)
			{
				return;
			}

			////Raw camera view corners
			Vector3 viewportLeftBottomPos = GetViewportPoint(mapFloor, cam, viewportLeftBottom);
			Vector3 viewportLeftTopPos = GetViewportPoint(mapFloor, cam, viewportLeftTop);
			Vector3 viewportRightTopPos = GetViewportPoint(mapFloor, cam, viewportRightTop);
			Vector3 viewportRightBottomPos = GetViewportPoint(mapFloor, cam, viewportRightBottom);

			Vector2 screenLeftBottom = MinimapUtils.WorldPosToMinimapPos(viewportLeftBottomPos, rectTr);

			Vector2 screenRightBottom = MinimapUtils.WorldPosToMinimapPos(viewportRightBottomPos, rectTr);

			Vector2 screenLeftTopPos = MinimapUtils.WorldPosToMinimapPos(viewportLeftTopPos, rectTr);
			Vector2 screenRightTopPos = MinimapUtils.WorldPosToMinimapPos(viewportRightTopPos, rectTr);

			// Example: a pitch of 0° gives t=1 and stretch 2.6. A pitch of 30° gives t=0.5 and
			// stretch 1.8. A pitch of 60° or more gives 1.0. eulerAngles.x lies in 0–360, so an
			// upward tilt such as 350 clamps to 1.0.
			float widthStretch = Mathf.Lerp(1.0f, 2.6f, 1.0f - Mathf.Clamp01(cam.transform.eulerAngles.x / 60.0f));//60.0f -- Clamp01 because angle can theoretically exceed
			// The padding is measured in minimap units, as a multiple of the bottom edge's length.
			float widthPadding = widthStretch * Vector2.Distance(screenLeftBottom, screenRightBottom);

			// MoveTowards never passes its target, so each top corner stops at the raycast top
			// corner at most. Example: a bottom edge of 20 with stretch 1.8 moves at most 36 units
			// up each side.
			Vector2 screenLeftTop = Vector2.MoveTowards(screenLeftBottom, screenLeftTopPos, widthPadding);
			Vector2 screenRightTop = Vector2.MoveTowards(screenRightBottom, screenRightTopPos, widthPadding);

			// The chained assignment updates the visible marker and the line's point array in one
			// step.
			CameraCorner[0].anchoredPosition = cameraViewCorner[0] = screenLeftBottom;
			CameraCorner[1].anchoredPosition = cameraViewCorner[1] = screenLeftTop;
			CameraCorner[2].anchoredPosition = cameraViewCorner[2] = screenRightTop;
			CameraCorner[3].anchoredPosition = cameraViewCorner[3] = screenRightBottom;

			//To close the circle
			cameraViewCorner[4] = cameraViewCorner[0];

			LineRenderer.Points = cameraViewCorner;
			// Marks the line renderer dirty so it rebuilds its mesh from the new points.
			LineRenderer.SetAllDirty();
		}
		/// <summary>
		/// Returns the point where the ray through a viewport point meets the plane. When
		/// Plane.Raycast finds no hit in front of the camera, for example above the horizon, it
		/// instead takes a point 10000 units along the ray and projects it onto the plane. This
		/// still gives a far-off point in the ray's direction.
		/// </summary>
		private Vector3 GetViewportPoint(Plane plane, Camera camera, Vector3 cameraViewport)
		{
			float distance;

			Ray ray = camera.ViewportPointToRay(cameraViewport);
			Vector3 ret;

			if (plane.Raycast(ray, out distance))
			{
				ret = ray.GetPoint(distance);
			}
			else
			{
				ret = ray.GetPoint(1000 * 10);
				ret = plane.ClosestPointOnPlane(ret);
			}
			return ret;
		}
	}

}
