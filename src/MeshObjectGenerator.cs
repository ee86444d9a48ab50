/*
 * Creates one GameObject per mesh and gives it renderer components, a collider, or both, depending
 * on the requested type. It returns either the objects or MeshObjectData records that keep
 * references to every added component. The shadow, convex and trigger settings are read from the
 * generator's fields when the components are added, so they must be set before Generate is called.
 * The static Generate builds a new generator, so those settings stay at their false defaults
 * there.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
namespace meldefen
{
    /// <summary>
    /// Groups a generated object with its mesh and whichever of filter, renderer and collider were
    /// added. Components that were not added stay null, which the two flags test.
    /// </summary>
    [System.Serializable]
    public class MeshObjectData
    {
        public MeshRenderer renderer;
        public MeshFilter filter;
        public MeshCollider collider;
        public Mesh mesh;
        public GameObject gameObject;

        /// <summary>
        /// Both filter and renderer must be present. The &amp; evaluates both sides but gives the
        /// same result as &amp;&amp; here.
        /// </summary>
        public bool isVisualMesh => renderer != null & filter != null;

        public bool isPhysicMesh => collider != null;
        
        public MeshObjectData(GameObject gameObject, Mesh mesh)
        {
            this.gameObject = gameObject;
            this.mesh = mesh;
        }
        
        public MeshObjectData(GameObject gameObject,  Mesh mesh, MeshFilter filter, MeshRenderer renderer)
        {
            this.gameObject = gameObject;
            this.mesh = mesh;
            this.filter = filter;
            this.renderer = renderer;
        }
        
        public MeshObjectData(GameObject gameObject, Mesh mesh, MeshCollider collider)
        {
            this.gameObject = gameObject;
            this.mesh = mesh;
            this.collider = collider;
        }
        
        public MeshObjectData(GameObject gameObject, Mesh mesh, MeshFilter filter, MeshRenderer renderer , MeshCollider collider)
        {
            this.gameObject = gameObject;
            this.mesh = mesh;
            this.filter = filter;
            this.renderer = renderer;
            this.collider = collider;
        }
    }

    public class MeshObjectGenerator
    {
        public string name;
        public int layer;
        
        public List<Mesh> meshes;
        public Material material;
		
        public bool castShadows;
        public bool isConvex;
        public bool isTrigger;
        
        public MeshObjectGenerator(string name, int layer, Mesh mesh, Material material = null)
        {
            this.name = name;
            meshes = new List<Mesh>(){mesh};
            this.layer = layer;
            this.material = material;
        }
        
        public MeshObjectGenerator(string name, int layer, List<Mesh> meshes, Material material = null)
        {
            this.name = name;
            this.meshes = meshes;
            this.layer = layer;
            this.material = material;
        }

        /// <summary>
        /// One-call form: a new generator with the shadow, convex and trigger settings left false.
        /// </summary>
        public static List<GameObject> Generate(string name, int layer, List<Mesh> meshes, Material mat,
            mogType type, bool isStatic = true)
        {
            return new MeshObjectGenerator(name, layer, meshes, mat)
                .Generate(type, isStatic);
        }

        public List<GameObject> Generate(mogType type = mogType.Renderer, bool isStatic = true)
        {
            return GenerateMODs(type, isStatic).Select(mod => mod.gameObject).ToList();
        }
        
        /// <summary>
        /// Every object gets the same name, layer and static flag. An empty mesh list gives an
        /// empty result.
        /// </summary>
        public List<MeshObjectData> GenerateMODs(mogType type = mogType.Renderer, bool isStatic = true)
        {
            List<MeshObjectData> mods = new List<MeshObjectData>();
            
            foreach (var mesh in meshes)
            {
                GameObject go = new GameObject(name);
                go.layer = layer;
                go.isStatic = isStatic;

                MeshObjectData mod = new MeshObjectData(go, mesh);

                // Both adds the renderer parts and the collider; Renderer and Collider each add
                // only their own.
                if (type == mogType.Both || type == mogType.Renderer)
                {
                    var filter = AddMeshFilter(go);
                    filter.mesh = mesh;
                    mod.filter = filter;
                    
                    var renderer = AddMeshRenderer(go);
                    mod.renderer = renderer;
                }

                if (type == mogType.Both || type == mogType.Collider)
                {
                    var collider = AddMeshCollider(go);
                    collider.sharedMesh = mesh;
                    mod.collider = collider;
                }
                
                mods.Add(mod);
            }

            return mods;
        }
        
        private MeshFilter AddMeshFilter(GameObject go)
        {
            return go.AddComponent<MeshFilter>();
        }
        
        private MeshRenderer AddMeshRenderer(GameObject go)
        {
            MeshRenderer renderer = go.AddComponent<MeshRenderer>();
            // Without a material, the renderer keeps whatever Unity assigns by default.
            if (material != null)
                renderer.material = material;
            renderer.shadowCastingMode = castShadows
                ? ShadowCastingMode.On
                : ShadowCastingMode.Off;
            return renderer;
        }
        
        private MeshCollider AddMeshCollider(GameObject go)
        {
            MeshCollider mc = go.AddComponent<MeshCollider>();
            // Taken from the generator's fields at the moment the component is added.
            mc.convex = this.isConvex;
            mc.isTrigger = this.isTrigger;
            return mc;
        }
		
        public enum mogType
        {
            Renderer,
            Collider,
            Both
        }
    }
}
