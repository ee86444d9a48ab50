/*
 * Builds an aircraft's weapons from a list of weapon data. Each active entry gets a projectile
 * spawner bound to the marker transforms matching its attach query, and every entry, active or
 * not, gets copies of its model instantiated at its model attach markers. Marker lookups throw
 * when nothing matches, so a rig missing a marker fails as soon as weapons are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.AI;

using Sirenix.OdinInspector;
using meldefen.Regiments.Units;
using System.Dynamic;
using meldefen.Regiments.Units.Rigging;

namespace meldefen.Regiments.Aircraft
{
  public class AirUnitWeapons : AirUnitBaseClass
  {

    public List<TacAidProjectileSpawner> spawners { get; protected set; }
    public List<GameObject> weaponModels { get; protected set; }

    void Awake()
    {
      // Lists are created in Awake so AddWeapons can fill them before Start code, such as the
      // movement controller's drop range, reads spawners.
      spawners = new List<TacAidProjectileSpawner>();
      weaponModels = new List<GameObject>();

    }


    public void AddWeapons(List<WeaponData> weaponDatas)
    {
      for (int i = 0; i < weaponDatas.Count; i++)
      {
        var data = weaponDatas[i];
        if (data.isActive) AddSpawners(data, gameObject);
        weaponModels.AddRange(AddModels(data, gameObject));
      }
    }

    void AddSpawners(WeaponData weaponData, GameObject go)
    {
      var attachPoints = FindMarkers(go, weaponData.attachQuery).Select(upm => upm.transform).ToArray();
      var spawner = new TacAidProjectileSpawner(core.taController, weaponData, attachPoints);
      spawners.Add(spawner);
    }





    /// <summary>
    /// Returns an empty list when the entry has no model, without searching for markers; each copy
    /// is parented to its marker at the marker's pose.
    /// </summary>
    public static List<GameObject> AddModels(WeaponData weaponData, GameObject go)
    {
      if (weaponData.weaponModel == null) return new List<GameObject>();
      List<GameObject> models = new List<GameObject>();

      var modelAttachPoints = FindMarkers(go, weaponData.GetModelAttachQuery());
      foreach (var attach in modelAttachPoints)
        models.Add(GameObject.Instantiate(weaponData.weaponModel, attach.transform.position, attach.transform.rotation, attach.transform));

      return models;
    }





    static List<ModelPartMarker> FindMarkers(GameObject go, ModelPartQuery query)
    {
      var attachPoints = ModelPartMarker.FindMarkers(go, query);
      // The message names the query and the object searched, which identifies the misconfigured
      // rig.
      if (attachPoints.IsNullOrEmpty()) throw new UnityException("ModelPart Exception: Failed to find " + query + " for " + go.name);
      return attachPoints;
    }



  }

}
