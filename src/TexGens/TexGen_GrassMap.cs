/*
 * Holds inspector settings only: two output textures, a resolution, a name, a patch count and a
 * radius range from 3 to 6.
 */
using UnityEngine;
using meldefen.Regiments;

namespace meldefen.TexGens
{
    public class TexGen_GrassMap : MonoBehaviour
    {
        public Texture2D outputGrass;
        public Texture2D outputGrassNormal;
        public int resolution = 128;
        public string grassmapname = "TestGrassMap";

        [Header("Grass Map Settings")]
        public int patchesCount = 1000;
        public float radiusFrom = 3;
        public float radiusTo = 6;
    }
}
