/*
 * Describes how one submesh is drawn: mesh, material, layer, shadow flags and target camera
 * marker. Its value equality lets the draw managers merge registrations into a shared batch.
 * Equality compares the mesh and material instance IDs, which SetMesh and SetMaterial cache, plus
 * layer, submesh, shadow flags and camera marker. doMotionPass and doCamZSorting are left out of
 * the comparison. The mesh, material, layer and shadow flags are also combined into GetHashCode.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace meldefen.Regiments.InstancedDrawers
{
    [Serializable]
    public class DrawData : IEquatable<DrawData>
    {
        [SerializeField] Mesh _mesh;
        [SerializeField] int _subMeshID;
        [SerializeField] Material _material;
        [SerializeField, Layer] int _layer;
        [SerializeField] bool _receiveShadow;
        [SerializeField] bool _castShadow;
        [SerializeField] bool _useSpecificCamMarker;
        [SerializeField] eCameraMarkers _camMarker;

        /// <summary>
        /// These flags are public fields and take no part in Equals or GetHashCode.
        /// </summary>
        public bool doMotionPass;
        public bool doCamZSorting;


        public eCameraMarkers camMarker => _camMarker;
        public bool useSpecificCamMarker => _useSpecificCamMarker;
        public ShadowCastingMode castMode => castShadow ? ShadowCastingMode.On : ShadowCastingMode.Off;

        //hash stuff
        [SerializeField] int meshID;
        /// <summary>
        /// These IDs, not the Mesh and Material references, are what Equals and GetHashCode read.
        /// Assigning the fields without the setters leaves them stale.
        /// </summary>
        [SerializeField] int matID;



        public Mesh mesh => _mesh;
        public int subMeshID => _subMeshID;
        public Material material => _material;

        public int layer => _layer;
        public bool receiveShadow => _receiveShadow;
        public bool castShadow => _castShadow;

        public DrawData( Mesh mesh, Material material, int layer = 0, int subMeshID = 0, bool receiveShadow = true, bool castShadow = true,
            eCameraMarkers camMarker = eCameraMarkers.Main)
        {
            this.SetMesh(mesh, subMeshID);
            this.SetMaterial(material);
            this._layer = layer;
            this._receiveShadow = receiveShadow;
            this._castShadow = castShadow;
            this._camMarker = camMarker;

            // Any marker other than Main marks the data as camera-specific, so IndirectDrawer and
            // TRADrawManager honour it.
            if ( camMarker != eCameraMarkers.Main )
                _useSpecificCamMarker = true;

            

            
        }


        public DrawData( DrawData otherData )
            : this(otherData.mesh, otherData.material, otherData.layer, otherData.subMeshID, otherData.receiveShadow, otherData.castShadow, otherData.camMarker)
        {
            doMotionPass = otherData.doMotionPass;
        }
  


        public void MeshChangedHandler()
        {
            if (mesh == null)
            {
                // A null mesh is stored as ID -1, so all mesh-less DrawData share that part of the
                // key.
                meshID = -1;
                return;
            }
            meshID = mesh.GetInstanceID();
        }
        public void MaterialChangedHandler()
        {
            matID = material.GetInstanceID();
        }

        public void SetMesh(Mesh mesh, int subMeshID)
        {
            this._mesh = mesh;
            this._subMeshID = subMeshID;
            MeshChangedHandler();
        }

        public virtual void SetMaterial(Material material)
        {
            this._material = material;
            MaterialChangedHandler();
        }

        public virtual void SetCamMarker( eCameraMarkers camMarker )
        {
            // The flag is set even when the marker is Main, unlike in the constructor.
            _useSpecificCamMarker = true;
            this._camMarker = camMarker;
        }

        public virtual void SetLayer(int layer)
        {
            this._layer = layer;
        }


        /// <summary>
        /// Produces one DrawData per material and uses the material's position as the submesh
        /// index. RenderData with 2 and 3 materials give 5 entries, with submeshes 0,1 and 0,1,2.
        /// </summary>
        public static List<DrawData> ProcessRenderData( List<RenderData> rendDatas, int layer = 0, bool receiveShadow = true, bool castShadow = true, eCameraMarkers camMarker = eCameraMarkers.Main )
        {
            var output = new List<DrawData>();
            for ( int ii = 0; ii < rendDatas.Count; ii++ )
            {
                var load = rendDatas[ii];
                for ( int jj = 0; jj < load.materials.Count; jj++ )
                {
                    output.Add(new DrawData(load.mesh, load.materials[jj], layer, jj, receiveShadow, castShadow, camMarker));
                }
            }

            return output;
        }
 

        public static List<DrawData> ProcessRenderData(RenderData rendData, int layer = 0, bool receiveShadow = true, bool castShadow = true, eCameraMarkers camMarker = eCameraMarkers.Main)
        {
            return ProcessRenderData(new List<RenderData>() { rendData }, layer, receiveShadow, castShadow, camMarker);
        }

        public static bool operator ==(DrawData a, DrawData b) => a.Equals(b);
        public static bool operator !=(DrawData a, DrawData b) => !( a==b );

        public override bool Equals(object obj)
        {
            // The exact-type check makes an instance of a subclass unequal to a base DrawData
            // holding the same values.
            if ( !(obj is DrawData cData) || (obj == null) || (GetType() != obj.GetType()) )
            {
                return false;
            }


            return Equals(cData);
        }

        public override int GetHashCode()
        {
            // `+` binds tighter than `^`, so the last term is layer plus the flags. Layer 3 with
            // both shadows on gives meshID ^ matID ^ 14.
            return meshID ^
                    matID ^
                    layer + ( castShadow ? 1 : 0 ) + ( receiveShadow ? 10 : 0 );
        }



        public bool Equals( DrawData other )
        {
            return !ReferenceEquals(other, null) && other.meshID == meshID && 
                    other.matID == matID && 
                    other.layer == layer && 
                    other.subMeshID == subMeshID
                    && other.castShadow == castShadow 
                    && other.receiveShadow == receiveShadow && other.camMarker == camMarker;
        }
    }

    /// <summary>
    /// Pairs a DrawData key with a DrawBatch.
    /// </summary>
    public class DrawRecord
    {
        public DrawData data;
        public DrawBatch batch;

        public DrawRecord(DrawData data, DrawBatch batch)
        {
            this.data = data;
            this.batch = batch;
        }
    }

    
}
