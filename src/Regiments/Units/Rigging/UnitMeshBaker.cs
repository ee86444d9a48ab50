/*
 * Builds processed copies of a source model's meshes. Each copy gets vertex colours that encode
 * world position, with the part's overpaint value in alpha, plus a UV4 carrying the part's camo
 * value, and optionally recalculated tangents. BakeByTemplate finds every object of the listed
 * parts, processes each through ProcessByPart and ProcessMesh, and merges them into one mesh in
 * the root part's local space. Subclasses change the result by overriding the AssignVertices,
 * AssignColors and AssignUV4s hooks, which ProcessMesh calls in that order on the same vertex
 * array.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Math3d;
using UnityEngine;



namespace meldefen.Regiments.Units.Rigging
{
    public class UnitMeshBaker
    {
        protected Bounds sourceBounds;
        protected List<GameObject> childObjects;
        protected GameObject sourceObject;

        public bool recalcTangentsPerPart = true;

        /// <summary>
        /// The bounds and child list are captured once here, so objects added to the hierarchy
        /// later are not seen by this baker.
        /// </summary>
        public UnitMeshBaker(GameObject sourceObject)
        {
            this.sourceObject = sourceObject;
            sourceBounds = sourceObject.GetBoundsForMeshHierarchy();
            childObjects = sourceObject.transform.GetAllChildGOs();
        }

        /// <summary>
        /// The merged mesh is named after the root part's target.
        /// </summary>
        public virtual Mesh BakeByTemplate(ModelPart rootPart, params ModelPart[] partsToBake)
        {
            return BakeByTemplate(rootPart.target.ToString(), rootPart, partsToBake);
        }

        public virtual Mesh BakeByTemplate(string combinedPartName, ModelPart rootPart, params ModelPart[] partsToBake)
        {
            // The root part must exist, because its world matrix defines the space every merged
            // part is moved into.
            GameObject coreTransformation = rootPart.FindGO(childObjects);
            if (coreTransformation == null)
            {
                throw new UnityException(string.Format("MeshBaker Exception: Couldn't find {0} on {1}",
                    rootPart.target, this.sourceObject.name));
            }

            Matrix4x4 refTransform = coreTransformation.transform.localToWorldMatrix;
            List<CombineInstance> combList = new List<CombineInstance>();

            foreach (ModelPart part in partsToBake)
            {
                List<GameObject> objectsForPart = part.FindGOs(childObjects);
                foreach (GameObject go in objectsForPart)
                {
                    if (ProcessByPart(go, part, refTransform, out CombineInstance inst))
                    {
                        combList.Add(inst);
                    }
                }
            }

            // If no listed part yields a mesh, the result is null rather than an empty mesh.
            if (combList.Count == 0)
            {
                //not found any data that satisfies
                return null;
            }

            Mesh newMesh = new Mesh();
            newMesh.name = "MeshBakerMesh";

            newMesh.name = combinedPartName;
            // Sub-meshes are merged into one, and each instance's transform is applied.
            newMesh.CombineMeshes(combList.ToArray(), true, true);
            newMesh.RecalculateTangents();
            newMesh.RecalculateBounds();
            // Passing false keeps the CPU-side copy, so the mesh stays readable.
            newMesh.UploadMeshData(false);
            newMesh.Optimize();

            return newMesh;
        }

        public virtual Mesh BakePart(GameObject targetObj, ModelPart part)
        {
            MeshFilter filter = targetObj.GetComponent<MeshFilter>();
            if (filter == null)
            {
                return null;
            }

            return ProcessMesh(filter.sharedMesh, part, targetObj);
        }

        /// <summary>
        /// Objects without a MeshFilter or mesh are skipped by returning false. The transform is
        /// the inverse of the root's world matrix times the object's world matrix, so an object
        /// placed exactly at the root gets the identity.
        /// </summary>
        protected virtual bool ProcessByPart(GameObject targetObj, ModelPart part, Matrix4x4 coreTransformation,
            out CombineInstance combInst)
        {
            combInst = new CombineInstance();
            MeshFilter filter = targetObj.GetComponent<MeshFilter>();
            if (filter == null || filter.sharedMesh == null)
            {
                return false;
            }

            Mesh processed = ProcessMesh(filter.sharedMesh, part, targetObj);


            combInst.mesh = processed;
            combInst.transform = Matrix4x4.Inverse(coreTransformation) * targetObj.transform.localToWorldMatrix;

            return true;
        }

        public virtual Mesh ProcessMesh(Mesh mesh, ModelPart part, GameObject targetObj)
        {
            // Read/Write must be enabled, because vertices, normals and triangles are read on the
            // CPU below.
            if (!mesh.isReadable)
                throw new UnityException("Mesh " + mesh.name + " is not readable on object " + sourceObject.name);

            // The processing works on a copy, so the shared source mesh asset is left unchanged.
            Mesh processedMesh = UnityEngine.Object.Instantiate(mesh);
            processedMesh.name = mesh.name;

            Vector3[] vertices = processedMesh.vertices;

            AssignVertices(processedMesh, part, vertices);
            AssignColors(processedMesh, part, vertices, targetObj);
            AssignUV4s(processedMesh, part, vertices);

            if (recalcTangentsPerPart)
            {
                processedMesh.RecalculateTangents();
            }

            return processedMesh;
        }

        protected virtual void AssignVertices(Mesh processedMesh, ModelPart part, Vector3[] vertices)
        {
        }

        protected virtual void AssignColors(Mesh processedMesh, ModelPart part, Vector3[] vertices,
            GameObject targetObj)
        {
            Color[] colors = new Color[processedMesh.vertexCount];
            // Each coordinate is divided by the larger horizontal extent and mapped from -1..1 to
            // 0..1, relative to the world origin. For example, with extents x 4 and z 2, a world x
            // of 2 gives 2/4 = 0.5 and then 0.75. Y uses the same scale, and the results are not
            // clamped.
            float worldScale = Mathf.Max(sourceBounds.extents.x, sourceBounds.extents.z);
            for (int idx = 0; idx < processedMesh.vertexCount; idx++)
            {
                Vector3 objPos = vertices[idx];
                Vector3 worldPos = targetObj.transform.localToWorldMatrix.MultiplyPoint3x4(objPos);
                float red = worldPos.x / worldScale;
                red = (red + 1) / 2;

                float green = worldPos.y / worldScale;
                green = (green + 1) / 2;

                float blue = worldPos.z / worldScale;
                blue = (blue + 1) / 2;

                colors[idx] = new Color(red, green, blue, part.overpaint);
            }

            processedMesh.colors = colors;
        }

        protected virtual void AssignUV4s(Mesh processedMesh, ModelPart part, Vector3[] vertices)
        {
            Vector2[] uvs = new Vector2[processedMesh.vertexCount];
            for (int idx = 0; idx < processedMesh.vertexCount; idx++)
            {
                // Every vertex gets the part's camo value in UV4.x. UnitDecalMeshBaker overrides
                // this.
                uvs[idx] = new Vector2(part.camoValue, 0);
            }

            processedMesh.uv4 = uvs;
        }
    }
}
