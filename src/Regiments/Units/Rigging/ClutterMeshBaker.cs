/*
 * Mesh baker used for clutter parts. Its constructor measures the bounds of the whole source
 * hierarchy and collects the active children, excluding the source itself. Its vertex, color and
 * UV4 hooks are left empty.
 */
using meldefen.Math3d;
using UnityEngine;

namespace meldefen.Regiments.Units.Rigging {
    public class ClutterMeshBaker : UnitMeshBaker {
        public ClutterMeshBaker(GameObject sourceObject) : base(sourceObject) {
            sourceBounds = Queries.GetBoundsForMeshHierarchy(sourceObject);
            childObjects = sourceObject.transform.GetAllChildGOs(includeInactive:false, addSource:false);}

        protected override void AssignVertices(Mesh processedMesh, ModelPart part, Vector3[] vertices) { }
        protected override void AssignColors(Mesh processedMesh, ModelPart part, Vector3[] vertices, GameObject targetObj) { }
        protected override void AssignUV4s(Mesh processedMesh, ModelPart part, Vector3[] vertices) { }
    }
}
