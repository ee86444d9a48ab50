/*
 * Projects a camera's view onto the plane y = 0. The base class casts a ray through a viewport
 * point and returns where it hits the plane. The derived class does this for the four corners of
 * the camera rect and stores the hits and their bounding box, or the whole map's bounds if any
 * corner misses. UpdateProjection must run before intersections or encapsulatingBounds are read.
 */
using UnityEngine;

namespace meldefen
{
	public class CameraToGroundplaneIntersection
	{
		protected Plane groundPlane;

		public Camera cam { get; private set; }

		public CameraToGroundplaneIntersection(Camera camera)
		{
			cam = camera;
			groundPlane = new Plane(Vector3.up, Vector3.zero);
		}

		public bool TryGetScreenPointToPlaneIntersection(Vector3 screenPos, out Vector3 hit)
		{
			var ray = cam.ViewportPointToRay(screenPos);
			
			// Raycast fails for a ray parallel to the plane, or for one that meets it only behind
			// the camera, such as a corner above the horizon.
			if (!groundPlane.Raycast(ray, out float rayDist)) {
				hit = Vector3.zero;
				return false;
			}

			hit = ray.GetPoint(rayDist);
			return true;
		}
	}
	public class CameraToGroundplaneProjection : CameraToGroundplaneIntersection
	{
		Vector3[] screenRectVertices;
	
		public Vector3[] intersections { get; private set; }
		public Bounds encapsulatingBounds { get; private set;}
	
		public CameraToGroundplaneProjection(Camera camera) : base(camera)
		{
			screenRectVertices = new Vector3[4];
			intersections = new Vector3[4];
		}
	
		public void UpdateProjection()
		{
			bool outOfBounds = false;
			RecalculateScreenRect();
		
			for (int i = 0; i < 4; i++)
			{
				Vector3 n;
				if (TryGetScreenPointToPlaneIntersection(screenRectVertices[i], out n))
					intersections[i] = n;
				else
				{
					outOfBounds = true;
					break;
				}
			}

			encapsulatingBounds = outOfBounds ? MapInfo.GetBounds() : Math3d.Queries.GetBounds(intersections);
		}
	
		private void RecalculateScreenRect()
		{
			screenRectVertices[0] = new Vector3(cam.rect.xMin, cam.rect.yMin, 0f);
			screenRectVertices[1] = new Vector3(cam.rect.xMax, cam.rect.yMin, 0f);
			screenRectVertices[2] = new Vector3(cam.rect.xMax, cam.rect.yMax, 0f);
			screenRectVertices[3] = new Vector3(cam.rect.xMin, cam.rect.yMax, 0f);
		}
	}
}
