/*
 * Serializable pair of a mesh and its material list. The constructor rejects nulls and more
 * materials than submeshes: two materials on a three-submesh mesh pass, four throw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen
{
    [Serializable]
    public class RenderData
    {
        public Mesh mesh;
        public List<Material> materials;

        public RenderData(Mesh mesh, List<Material> materials)
        {
            this.mesh = mesh ?? throw new ArgumentNullException(nameof(mesh));
            this.materials = materials ?? throw new ArgumentNullException(nameof(materials));

            if (materials.Count > mesh.subMeshCount)
                throw new ArgumentException("RenderData " + mesh.name + " with more materials than submeshes");
        }

        /// <summary>
        /// Rechecks the fields, since serialized values can change after construction.
        /// </summary>
        public bool IsValid() { return mesh != null && !materials.IsNullOrEmpty(); }
    }
}
