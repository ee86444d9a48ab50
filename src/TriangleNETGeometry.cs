/*
 * Collects 2D input for Triangle.NET from Unity points, paths, shapes and segments, triangulates
 * it and passes the result on as MeshData. Vector3 x and z map to the library's X and Y; y is
 * dropped on the way in and set to 0 on the way out. The Add methods fill geometry. Generate must
 * run before GetMeshData because it creates tnMesh, and the constraint fields must be set before
 * Generate to take effect.
 */
using System.Collections.Generic;
using TriangleNet.Geometry;

using UnityEngine;

namespace meldefen
{
	public class TriangleNETGeometry
	{
		public IPolygon geometry { get; protected set; }
		public TriangleNet.Meshing.IMesh tnMesh { get; protected set; }

		/// <summary>
		/// A value of -1 means unset, and Generate then leaves the matching quality option at its
		/// default.
		/// </summary>
		public float MaxAreaConstraint = -1f;
		public float MaxAngleConstraint = -1f;
		public float MinAngleConstraint = -1f;

		public TriangleNETGeometry()
		{
			geometry = new TriangleNet.Geometry.Polygon();
		}

        /// <summary>
        /// Only segments count, so geometry holding nothing but points added by AddPoint reports as
        /// empty.
        /// </summary>
        public virtual bool IsEmpty()
        {
            return geometry.Segments.Count == 0;
        }

		/// <summary>
		/// Throws on an empty path. Otherwise the path is triangulated as one non-hole contour with
		/// marker 0, and areaConstraint, when not -1, caps each triangle's area.
		/// </summary>
		public static List<Mesh> MakeMeshes(List<Vector3> path, float areaConstraint = -1f)
		{
			if (path.Count == 0)
			{
				throw new System.Exception("An empty path was supplied into TriangleNET. Consider checking the shape for emptiness before calling MakeMeshes() method!");
			}
				
            var tnet = new TriangleNETGeometry();
            tnet.AddPath(path, false);
            if (areaConstraint != -1f) tnet.MaxAreaConstraint = areaConstraint;
            tnet.Generate();
            return tnet.GetMeshData().ReconstructUnityMesh();
		}

        /// <summary>
        /// Same as the path overload, but adds each shape's boundary and holes before
        /// triangulating.
        /// </summary>
        public static List<Mesh> MakeMeshes(List<MShape> shapes, float areaConstraint = -1f)
        {
            if (shapes.Count == 0)
			{
				throw new System.Exception("An empty shape was supplied into TriangleNET. Consider checking the shape for emptiness before calling MakeMeshes() method!");
			}
				
            var tnet = new TriangleNETGeometry();
            tnet.AddShapes(shapes);
            if (areaConstraint != -1f) tnet.MaxAreaConstraint = areaConstraint;
            tnet.Generate();
		    return tnet.GetMeshData().ReconstructUnityMesh();
        }

        /// <summary>
        /// The boundary keeps marker 0, and each hole is added as a hole contour.
        /// </summary>
        public virtual void AddShape(MShape shape)
        {
            AddPath(shape.boundary, false);
            shape.holes.ForEach(h => AddMPath(h, true));
        }

        public virtual void AddShapes(List<MShape> shapes)
        {
            shapes.ForEach(s => AddShape(s));
        }

        /// <summary>
        /// The marker is set on every vertex and on the contour itself. The contour is returned so
        /// callers such as the regional subclass can keep working with it.
        /// </summary>
        public virtual Contour AddPath(List<Vector3> path, bool isHole, int marker = 0)
        {
            var contour = pathToContour(path, marker);
            geometry.Add(contour, isHole);
			return contour;
        }

        public virtual Contour AddMPath(MPath path, bool isHole, int marker = 0)
        {
            return AddPath(path.points, isHole, marker);
        }

        public virtual void AddMPaths(List<MPath> paths, bool isHole, int marker = 0)
        {
            paths.ForEach(p => AddMPath(p, isHole, marker));
        }

        public virtual void AddSegment(MSegment seg)
        {
            AddSegment(seg.start, seg.end);
        }

        public virtual void AddSegment(Vector3 start, Vector3 end)
        {
            var segment = new Segment(vectorToVertex(start), vectorToVertex(end));
            // The true flag makes Triangle.NET insert both endpoints as vertices as well, so no
            // separate AddPoint calls are needed.
            geometry.Add(segment, true);
        }

        public virtual void AddPoints(List<Vector3> points)
        {
            for (int i = 0; i < points.Count; i++) AddPoint(points[i]);
        }

        public virtual void AddPoint(Vector3 point)
        {
            geometry.Add(vectorToVertex(point));
        }

		/// <summary>
		/// ConstraintOptions stay at their defaults. Renumber reassigns the mesh's element ids
		/// before MeshData reads them.
		/// </summary>
		public void Generate()
		{
			var constraints = new TriangleNet.Meshing.ConstraintOptions();
			var quality = new TriangleNet.Meshing.QualityOptions();

            if (MaxAreaConstraint != -1f) quality.MaximumArea = MaxAreaConstraint;
            if (MaxAngleConstraint != -1f) quality.MaximumAngle = MaxAngleConstraint;
            if (MinAngleConstraint != -1f) quality.MinimumAngle = MinAngleConstraint;

			tnMesh = geometry.Triangulate(constraints, quality);
			tnMesh.Renumber();

		}

		public meldefen.Meshing.MeshData GetMeshData()
		{
			return new meldefen.Meshing.MeshData(tnMesh);
		}

		#region conversion
		/// <summary>
		/// Maps x to X and z to Y, and y is lost.
		/// </summary>
		public static Vertex vectorToVertex(Vector3 vector, int marker = 0)
		{
			return new Vertex(vector.x, vector.z, marker);
		}

		public static Vector3 vertexToVector(Vertex vertex)
		{
			return new Vector3((float)vertex.X,0, (float)vertex.Y);
		}

		public static Contour pathToContour(List<Vector3> path, int marker = 0)
		{
			var vxList = new List<Vertex>();
			path.ForEach(v => vxList.Add(vectorToVertex(v, marker)));
			return new Contour(vxList, marker);
		}

		public static List<Vector3> contourToPath(Contour contour)
		{
			var path = new List<Vector3>();
			contour.Points.ForEach(v => path.Add(vertexToVector(v)));
			return path;
		}
		#endregion
	}
}
