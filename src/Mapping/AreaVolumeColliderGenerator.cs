/*
 * Builds collider-only geometry for an area. Its shapes become flat meshes through
 * MeshAreaConstructor. MeshToVolumeMesh then extrudes them to the given height, and can also make
 * inverse volumes. Each mesh set turns into collider objects, which are parented under one root
 * named after the generator. Each step is virtual, so a subclass can replace one stage and keep
 * the rest.
 */
using meldefen.Meshing;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping
{
    public class AreaVolumeColliderGenerator
    {
        protected List<MShape> mShapes;
        protected string name;
        protected int layer;
        protected float height;
        protected bool generateInverseColliders;

        /// <summary>
        /// The chained constructor runs first with null shapes; mShapes is then filled from the
        /// area's processed shapes.
        /// </summary>
        public AreaVolumeColliderGenerator(string name, int layer, float height, Markup.IMapPathHolder area,
            MapPathProcessFunc processFunction, MapPathRequestSettings msReqSets, bool generateInverseColliders = true) : this(name, layer, height, null, generateInverseColliders)
        {
            mShapes = area.GetMShapes(processFunction, msReqSets);
        }

        public AreaVolumeColliderGenerator(string name, int layer, float height, List<MShape> mShapes, bool generateInverseColliders = true)
        {
            this.name = name;
            this.mShapes = mShapes;
            this.layer = layer;
            this.height = height;
            this.generateInverseColliders = generateInverseColliders;
        }

        public virtual GameObject Generate()
        {
            // The root object is created even when no colliders are produced.
            GameObject areaBlockGO = new GameObject(name);

            List<GameObject> colliders = new List<GameObject>();
            colliders.AddRange(MakeColliders());

            colliders.ForEach(r => r.transform.parent = areaBlockGO.transform);
            return areaBlockGO;
        }

        protected virtual List<GameObject> MakeColliders()
        {
            var flatMeshes = GenerateFlatMeshes();
            var fmGos = new List<GameObject>();

            // The same flat meshes feed both the normal and the inverse extrusion, so they are
            // built only once.
            var volMeshes = GenerateVolumeMeshes(flatMeshes, false);
            fmGos.AddRange(MeshesToGameObjects(volMeshes, "_Volume"));

            if (generateInverseColliders)
            {
                var ivMeshes = GenerateVolumeMeshes(flatMeshes, true);
                fmGos.AddRange(MeshesToGameObjects(ivMeshes, "_InvVolume"));
			}

            return fmGos;
        }

        protected virtual List<Mesh> GenerateFlatMeshes()
        {
            var mac = new MeshAreaConstructor();
            mac.AddShapes(mShapes);
            return mac.Generate();
        }

        protected virtual List<Mesh> GenerateVolumeMeshes(List<Mesh> flatMeshes, bool inverse)
        {
            var mtvm = new MeshToVolumeMesh();
            var meshes = inverse ? mtvm.GetInverseVolumeMeshes(flatMeshes, height) : mtvm.GetVolumeMeshes(flatMeshes, height);
            // Every mesh in the batch gets the same name.
            meshes.ForEach(m => m.name = name + (inverse ? "_InverseMesh" : "_Mesh"));
            return meshes;
        }

        protected virtual List<GameObject> MeshesToGameObjects(List<Mesh> volumeMeshes, string nameSuffix)
        {
            var volumesColliderGos = new List<GameObject>();
            // No material is passed, since only colliders are generated.
            var mog = new MeshObjectGenerator(name + nameSuffix, layer, volumeMeshes, null);
            volumesColliderGos.AddRange(mog.Generate(MeshObjectGenerator.mogType.Collider, true));
            return volumesColliderGos;
        }
    }
}
