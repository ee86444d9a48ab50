using System.Collections.Generic;
using meldefen.Math3d;
using meldefen.Meshing;
using UnityEngine;

namespace meldefen.Mapping
{
    /// <summary>
    /// Constructor for meshes with a random vertex color per shape
    /// </summary>
    public class ColorMeshAreaConstructor : MeshAreaConstructor
    {
        /// <summary>
        /// Possible colors to apply at random for each available shape
        /// </summary>
        protected List<Color> possibleColors;

        /// <summary>
        /// With no colors given, every shape gets white.
        /// </summary>
        public ColorMeshAreaConstructor() : base()
        {
            possibleColors = new List<Color>() { Color.white };
        }

        /// <summary>
        /// blendOffset is not used by this constructor.
        /// </summary>
        public ColorMeshAreaConstructor(float blendOffset, List<Color> possibleColors)
        {
            this.possibleColors = possibleColors;
        }

        /// <summary>
        /// Runs after the base post-processing so the base step's vertex colors exist; RGB is
        /// replaced and alpha is kept.
        /// </summary>
        protected override Mesh PostProcessPerPathMesh(Mesh mesh, MShape mShape)
        {
            base.PostProcessPerPathMesh(mesh, mShape);
            Color[] meshColors = mesh.colors;
            // One color is picked per shape, so all vertices of a shape share it.
            var clr = possibleColors.GetRandom();
            for (int i = 0; i < meshColors.Length; ++i)
                meshColors[i] = new Color(clr.r, clr.g, clr.b, meshColors[i].a);

            mesh.colors = meshColors;

            return mesh;
        }
    }
}
