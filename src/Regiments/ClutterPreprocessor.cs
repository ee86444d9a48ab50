/*
 * Holds inspector settings for clutter preprocessing: hull and turret base names, a cap of
 * maxVariants, the source clutter objects, the result objects and a private mesh list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments
{
    public class ClutterPreprocessor : BasePreprocessor
    {
        public string hullBaseName = "hull_clutter";
        public string turrBaseName = "turret_clutter";
        public int maxVariants = 10;

        [Header("NEED TO MANUALLY ASSIGN MESHES IN THE RESULTIN PREFAB!")]
        public List<GameObject> clutterGOs;

        public List<GameObject> results;

        private List<Mesh> persistentMeshes;
    }
}
