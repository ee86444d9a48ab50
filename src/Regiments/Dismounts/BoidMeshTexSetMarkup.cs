/*
 * Holds a serialized list of source mesh objects as inspector-assigned markup data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Dismounts
{
    public class BoidMeshTexSetMarkup : MonoBehaviour
    {
        [SerializeField]
        public List<GameObject> sourceMeshObjects;
    }
}
