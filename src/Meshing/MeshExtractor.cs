/*
 * Component holding a list of meshes, with no methods.
 */
using meldefen.Math3d;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Meshing
{
    public class MeshExtractor : MonoBehaviour
    {
        public List<Mesh> meshes;
    }
}
