/*
 * Asset that lists a unit's weapons and equips a unit with them. AddRigsComponents adds a weapon
 * system and registers it. Then, for each weapon, it adds projectile spawners at the attach
 * markers when the weapon is active and instantiates the weapon model at the model markers. Marker
 * lookups throw when nothing matches, so missing markers on the rigged unit abort the setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoreLinq;
using meldefen.Regiments.InstancedDrawers;
using meldefen.Regiments.Projectiles;
using meldefen.Regiments.Units.WeaponSystems;
using UnityEngine;

namespace meldefen.Regiments.Units.Rigging {
    [CreateAssetMenu(menuName = "Rigs/UnitWeaponRig")]
    public class UnitWeaponRig : ScriptableObject {
        public List<WeaponData> weapons;

        public List<WeaponData> GetDistinctWeapons() {
            // Keeps the first weapon for each projectile prefab, so two weapons firing the same
            // prefab count once.
            return weapons.DistinctBy(w => w.projectilePrefab).ToList();
        }

        public void AddRigsComponents(
            UnitCore unitCore, 
            UnitConstructor.UnitNexus nexus, 
            ref List<UnitBaseClass> componentsToLink, 
            UnitParameters.eUnitArchetype archetype) {
            
            // The system is initialised and registered with the nexus and platoon before any
            // spawner is added.
            UnitWeaponSystem uws = unitCore.gameObject.AddComponent<UnitWeaponSystem>();
            nexus.weaponSys = uws;
            uws.Init(unitCore);
            unitCore.platoon.weapons.RegisterWS(uws);

            for(int i = 0; i < weapons.Count; i++) {
                WeaponData w = weapons[i];
                if(w.isActive) {
                    AddSpawners(w, unitCore.gameObject, uws);    
                }
                // Models are added even for inactive weapons; only spawners depend on isActive.
                AddModels(w, unitCore.gameObject);
            }
        }

        private void AddSpawners(WeaponData weaponData, GameObject unitGO, UnitWeaponSystem uws) {
            List<ModelPartMarker> markers = FindMarkers(unitGO, weaponData.attachQuery);
            
            ProjectileEffects_Basic effects = weaponData.projectilePrefab.GetComponent<ProjectileEffects_Basic>();
            List<ModelPartMarker> guns = ModelPartMarker.FindMarkers(unitGO, ModelPart.eModelPart.gun);
            Transform[] t = markers.Select(upm => upm.transform).ToArray();
            // One spawner is built over all the matched marker transforms.
            UnitProjectileSpawner spawner = new UnitProjectileSpawner(weaponData.projectilePrefab, uws, t);
            uws.AddProjectileSpawner(spawner, t);
            
            foreach(ModelPartMarker upm in markers) {
                // Recoil is added only when the prefab has basic effects with gun recoil enabled,
                // and it goes on the unit's gun markers rather than the attach markers.
                if(effects != null && effects.hasGunRecoil) {
                    guns.ForEach(gun => gun.gameObject.AddComponent<UnitGunRecoil>().Init(spawner));
                }
            }
        }

        public void AddModels(WeaponData weaponData, GameObject unitGO) {
            // Weapons without a model return before any lookup, so they never throw here.
            if(weaponData.weaponModel == null) return;
            List<ModelPartMarker> markers = FindMarkers(unitGO, weaponData.GetModelAttachQuery());

            foreach(ModelPartMarker upm in markers) {
                GameObject model = 
                    WPUtils.Instantiate(
                        weaponData.weaponModel, 
                        upm.transform.position, 
                        upm.transform.rotation, 
                        upm.transform);
                // Renderers inside the new model recache once it is parented under the marker.
                model.GetComponentsInChildren<UnitPartRenderer>().ForEach(r => r.Recache());
                model.GetComponentsInChildren<UnitTRARenderer>().ForEach(r => r.Recache());
            }
        }

        private List<ModelPartMarker> FindMarkers(GameObject go, ModelPartQuery query) {
            List<ModelPartMarker> markers = ModelPartMarker.FindMarkers(go, query);
            // Null and empty results both throw, naming the query and the searched object.
            if(markers.IsNullOrEmpty()) {                
                throw new UnityException("ModelPart Exception: Failed to find " + query.ToString() + " for " + go.name);
            }
            return markers;
        }
    }
}
