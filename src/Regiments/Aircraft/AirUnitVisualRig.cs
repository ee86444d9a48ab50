/*
 * Asset that builds two hidden template objects for an air unit from one model: a live plane and a
 * dead plane. Init creates both once, under a shared "* Rigs" object. The live version gets
 * pilots, exhausts, wingtip effects and alive and glass materials. The dead version gets only the
 * dead and glass materials. The remaining prefab, list and material fields are settings held on
 * the asset.
 */
namespace meldefen.Regiments.Aircraft {

    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using InstancedDrawers;
    using Regiments.Units.Rigging;
    
    [CreateAssetMenu(menuName = "Gameplay/TacAid/AirUnitVisualRig")]
    public class AirUnitVisualRig : ScriptableObject {
        
        [Header("Model")]
        public GameObject model;
        
        public GameObject wreck;
        public GameObject planeModel { get; protected set; }
        public GameObject deadPlaneModel { get; protected set; }
        
        [Header("Visuals")]
        public GameObject iconPrefab;
        public GameObject flaresPrefab;
        public GameObject exhaustPrefab;
        public GameObject wingTipPrefab;
        public GameObject flameTrailPrefab;
        public GameObject groundHitExplosionPrefab;

        public bool addExhaust = true;
        
        public GameObject airDeathExplosionPrefab;
        
        public List<GameObject> wreckPieces;
        public List<GameObject> wreckDecals;
        
        public Material aliveMaterial;
        public Material deadMaterial;
        public Material glassMaterial;
        
        /// <summary>
        /// Not serialized, so the flag is not saved with the asset and Init builds the templates
        /// again after the asset is reloaded.
        /// </summary>
        [NonSerialized]
        protected bool isPrepared;

        [Space(5)]
        public GameObject pilotRig;
        
        private Transform rigFolder;
        
        /// <summary>
        /// Call this before reading planeModel or deadPlaneModel; until then both are null. Later
        /// calls return at once, so the templates are built only once per load.
        /// </summary>
        public void Init() {
            if (isPrepared)
                return;

            isPrepared = true;
            
            // This has to come before MakePlane and MakeDeadPlane, because InstantiateAndAttach
            // parents each new object under rigFolder.
            rigFolder = LazyInit.FindOrInitObjectByName("* Rigs").transform;
            planeModel = MakePlane();
            deadPlaneModel = MakeDeadPlane();
        }
        
            
        /// <summary>
        /// Pilots are added only when a pilot rig is set, and exhausts only when addExhaust is
        /// true. Every wingtip marker always gets a wingtip effect, which is parented to the marker
        /// at the marker's position.
        /// </summary>
        private GameObject MakePlane() {
            var result = InstantiateAndAttach(model);
            if (pilotRig != null)
                AddPilot(result);
            if (addExhaust) {
                var exhausts = ModelPartMarker.FindMarkers(result, ModelPart.eModelPart.exhaust);
                foreach (var exhaust in exhausts) {
                    var exhaustVisualRig = Instantiate(exhaustPrefab);
                    exhaustVisualRig.transform.position = exhaust.transform.position;
                    exhaustVisualRig.transform.SetParent(exhaust.transform);
                }
            }

            var wingtips = ModelPartMarker.FindMarkers(result, ModelPart.eModelPart.wingtip);
            foreach (var wingtip in wingtips) {
                var wingtipVisualRig = Instantiate(wingTipPrefab);
                wingtipVisualRig.transform.position = wingtip.transform.position;
                wingtipVisualRig.transform.SetParent(wingtip.transform);
            }
                
            AssignMaterialToPart(result, aliveMaterial, ModelPart.eModelPart.hull);
            AssignMaterialToPart(result, aliveMaterial, ModelPart.eModelPart.gun);
            AssignMaterialToPart(result, glassMaterial, ModelPart.eModelPart.glass);
            
            return result;
        }

        /// <summary>
        /// If a pilot rig is set but the model has no crew_main marker, this throws and Init fails.
        /// Otherwise every crew_main point gets its own active pilot, placed at that point's
        /// position and rotation.
        /// </summary>
        private void AddPilot(GameObject template) {
            var crew_mains = ModelPartMarker.FindGOs(template, ModelPart.eModelPart.crew_main);
            if (crew_mains.IsNullOrEmpty())
                throw new UnityException("Trying to add pilot to air unit with no pilot point");

            foreach (var crew_main in crew_mains) {
                var p = Instantiate(pilotRig, crew_main.transform);
                p.transform.position = crew_main.transform.position;
                p.transform.rotation = crew_main.transform.rotation;
                p.SetActive(true);
            }
        }

        /// <summary>
        /// Built from the same model with no pilot, exhaust or wingtips. Hull and gun use the dead
        /// material, and the glass keeps the glass material.
        /// </summary>
        private GameObject MakeDeadPlane() {
            var result = InstantiateAndAttach(model);
            
            AssignMaterialToPart(result, deadMaterial, ModelPart.eModelPart.hull);
            AssignMaterialToPart(result, deadMaterial, ModelPart.eModelPart.gun);
            AssignMaterialToPart(result, glassMaterial, ModelPart.eModelPart.glass);
            
            return result;
        }

        /// <summary>
        /// The copy is moved to the origin and deactivated, so the template stays hidden under the
        /// rigs object.
        /// </summary>
        private GameObject InstantiateAndAttach(GameObject prefab) {
            var result = WPUtils.Instantiate(prefab, rigFolder, false);
            
            result.SetLayer(GLOBALS.LAYER_UNIT_ACTIVE_BIT_OFFSET, true);
            result.transform.position = Vector3.zero;
            result.SetActive(false);
            return result;
        }
        
        /// <summary>
        /// Does nothing if the model has no marker for that part or the marker has no
        /// InstancedRenderer.
        /// </summary>
        private void AssignMaterialToPart(GameObject planeGO, Material material, ModelPart.eModelPart part) {
            var mpm = ModelPartMarker.FindMarker(planeGO, part);
            if (mpm == null)
                return;
            var ir = mpm.GetComponent<InstancedRenderer>();
            if (ir != null)
                ir.drawData.SetMaterial(material);
        }
    }
}
