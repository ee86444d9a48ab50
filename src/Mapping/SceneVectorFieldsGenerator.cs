/*
 * Rebuilds the scene's vector field objects under one root. It first makes a constant field in a
 * random horizontal direction across the map bounds. It then makes an offset-path field for every
 * shape of every water and hill area, each group in its own child folder. Area data is refreshed
 * first so the shape lists are current.
 */
using UnityEngine;
using System.Collections.Generic;
using meldefen.Mapping.Markup.TensorShapes;
using System.Linq;


namespace meldefen.Mapping
{
    public static class SceneVectorFieldsGenerator
    {
        public static GameObject GenerateFields()
        {
            AreaDataAggregator.active.UpdateData();

            Transform fieldRoot = LazyInit.OverwriteAndGetObjectByName("Scene VectorFields").transform;

            //===================================
            // Generate constant rotation fields.
            //===================================

            EigenVector dir = new EigenVector(Random.onUnitSphere._XZ().normalized);

            // The direction is a random unit vector flattened to XZ and renormalized, so it
            // changes on every run.
            VectorFieldMaker.MakeConstantVectorField(Vector3.zero, MapInfo.active.Bounds.size, dir, fieldRoot);

            //===================
            // Generate vector field for each perimeter.
            //===================

            Transform waFolder = new GameObject("Water VectorFields").transform;
            waFolder.transform.SetParent(fieldRoot);

            foreach (MShape wa in ListExtensions.ToFlatList(AreaDataAggregator.active.waterAreas
                         .Select(area => area.GetMShapes(null, new MapPathRequestSettings(10f, false, true, false)))))
            {
                // Water fields use five times the shape's average bound size for offset and decay;
                // hills use two.
                MakeVectorField(wa, 5, 5, waFolder);
            }

            //HILLS
            Transform haFolder = new GameObject("Hill VectorFields").transform;
            haFolder.transform.SetParent(fieldRoot);

            foreach (MShape ha in ListExtensions.ToFlatList(AreaDataAggregator.active.hillAreas
                         .Select(area => area.GetMShapes(null, new MapPathRequestSettings(10f, false, true, false)))))
            {
                MakeVectorField(ha, 2, 2, haFolder);
            }

            return fieldRoot.gameObject;
        }

        static void MakeVectorField(MShape mShape, float offsetMult, float decayMult, Transform folder)
        {
            List<Vector3> verts = mShape.boundary;

            // Example: a shape whose bounds average 40 units gets offset and decay of 200 as water
            // or 80 as a hill.
            float offset = mShape.bounds.avgSize()*offsetMult;
            float decay  = mShape.bounds.avgSize()*decayMult;

            VectorFieldMaker.MakeOffsetPathVectorField(mShape.centerOfMass, verts, decay, offset, folder);
        }
    }
}
