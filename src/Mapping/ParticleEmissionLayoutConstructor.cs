/*
 * Builds one GameObject with a ParticleEmissionPath for each offset outline. Shapes are collected
 * through the Add methods; Generate then offsets each one by blendOffset and wraps every resulting
 * shape. Set the layer field before calling Generate, because each object it creates copies the
 * layer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;


namespace meldefen.Mapping
{
    public class ParticleEmissionLayoutConstructor
    {
        protected GameObject psPrefab;
        protected List<MShape> shapes;
        protected float blendOffset;
        protected string name;
        public int layer;


        public ParticleEmissionLayoutConstructor(string name, float blendOffset, GameObject PSPrefab)
        {
            this.name = name;
            this.blendOffset = blendOffset;
            this.psPrefab = PSPrefab;
            shapes = new List<MShape>();
        }

        /// <summary>
        /// The objects are returned without a parent. The shapes stay in the list, so a second call
        /// builds the whole set again.
        /// </summary>
        public List<GameObject> Generate()
        {
            List<GameObject> objects = new List<GameObject>();
            for (int i = 0; i < shapes.Count; i++)
            {
                // Each source shape is offset in its own ShapeOffset, so overlapping source shapes
                // are not merged with each other here.
                ShapeOffset blendedShape = new ShapeOffset(blendOffset);
                blendedShape.AddShape(shapes[i]);
                blendedShape.Execute();

                foreach (MShape resultShape in blendedShape.result_mShapes)
                {
                    // All results from the same source shape share the suffix i, so their names
                    // can repeat.
                    GameObject particleGroup = new GameObject(name + "_" + i);
                    particleGroup.layer = layer;

                    ParticleEmissionPath particleEmission = particleGroup.AddComponent<ParticleEmissionPath>();
                    // The emission rate is fixed here instead of being taken from the constructor.
                    particleEmission.emissionPer100mPerSecond = 0.1f;
                    particleEmission.mShape = resultShape;
                    particleEmission.psPrefab = psPrefab;
                    objects.Add(particleGroup);
                }
            }

            return objects;
        }

        public void AddPath(List<Vector3> path)
        {
            shapes.Add(new MShape(path));
        }

        public void AddShape(MShape shape)
        {
            shapes.Add(shape);
        }

        public void AddShapes(List<MShape> shapes)
        {
            this.shapes.AddRange(shapes);
        }
    }
}
