/*
 * Builds field meshes from shapes, pairing each shape with the FieldData at the same list
 * position. After the base post-processing, each mesh's vertex colors carry that entry's random
 * values, and its UVs are remapped to the shape's boundary bounds. fieldDatas must hold one entry
 * per shape before Generate runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Math3d;
using meldefen.Meshing;
using UnityEngine;

namespace meldefen.Mapping
{
    public class FieldAreaConstructor : MeshAreaConstructor
    {
        public List<FieldData> fieldDatas;

        public FieldAreaConstructor() : base()
        {
            fieldDatas = new List<FieldData>();
        }

        public override List<Mesh> Generate()
        {
            // Checked before any meshing, because PostProcessPerPathMesh indexes fieldDatas by
            // each shape's position in shapes.
            if (this.shapes.Count != this.fieldDatas.Count)
                throw new UnityException("Shapes and FieldData counts don't match");

            return base.Generate();
        }

        protected override Mesh PostProcessPerPathMesh(Mesh mesh, MShape mShape)
        {
            base.PostProcessPerPathMesh(mesh, mShape);
            // The shape's position in shapes is the same position its FieldData holds in
            // fieldDatas.
            var fieldDataID = this.shapes.IndexOf(mShape);
            this.AssignVertexParameters(mesh, fieldDatas[fieldDataID]);
            this.AssignUVsToMesh(mesh, mShape.boundary);

            return mesh;
        }

        protected virtual void AssignVertexParameters(Mesh mesh, FieldData fieldData)
        {
            var meshColors = mesh.colors;
            // Red and green take the two random values, and blue takes rowRot wrapped into 0..1,
            // so a rowRot of 1.25 is stored as 0.25. Alpha is kept.
            for (int i = 0; i < meshColors.Length; ++i)
                meshColors[i] = new Color(fieldData.rngValA, fieldData.rngValB, Mathf.Repeat(fieldData.rowRot, 1), meshColors[i].a);

            mesh.colors = meshColors;
        }

        protected virtual void AssignUVsToMesh(Mesh mesh, List<Vector3> path)
        {
            var bounds = path.GetBounds();
            Vector3[] vertices = mesh.vertices;
            // Replaces the UVs set by the base post-processing, scaling by the larger bounds axis.
            mesh.uv = vertices.UVCoordinatesByBounds(bounds, MeshUtilities.eAxisSizeMethod.ByMax);
        }
    }

    public class FieldData
    {
        public float rowRot;
        public float rngValA;
        public float rngValB;

        /// <summary>
        /// Each of the three values comes from Random.value, in 0..1.
        /// </summary>
        public FieldData() : this(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value) { }

        public FieldData(float rowRot, float rngValA, float rngValB)
        {
            this.rowRot = rowRot;
            this.rngValA = rngValA;
            this.rngValB = rngValB;
        }

        public static List<FieldData> GetFieldDatas(int count)
        {
            List<FieldData> result = new List<FieldData>();
            for (int i = 0; i < count; ++i)
                result.Add(new FieldData());
            return result;
        }
    }
}
