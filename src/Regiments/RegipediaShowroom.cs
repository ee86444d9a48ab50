/*
 * Shows a single unit, aircraft or squad in a preview scene, driven through the RegipediaShowroom
 * singleton. Each Reload overload skips work when the same record's instance ID is already shown,
 * otherwise clears every sub-showroom, switches dioramas, rim lights and flat ambient colour for
 * the side and type, and hands the record to a sub-showroom. The air, unit and soldier
 * sub-showrooms instantiate prefabs under their own transform, give them fixed poses, and move
 * every renderer onto the showroom layer and camera marker. Clear resets the cached ID to -1 and
 * restores skybox ambient, so the next Reload always rebuilds.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Rendering;

using meldefen.Regiments.GUI.PlayerGUI.Regipedia;
using meldefen.Regiments.InstancedDrawers;
using meldefen.Regiments.Units;
using meldefen.Regiments.Units.Rigging;
using meldefen.Regiments.Dismounts;
using meldefen.Regiments.Dismounts.Rigging;
using meldefen.Regiments.Aircraft;

namespace meldefen.Regiments {

  [RequireComponent(typeof(IndependentDrawPermissionsController))]
  public class RegipediaShowroom : MonoBehaviour
  {
    private static SingletonAccessor<RegipediaShowroom> ia = new SingletonAccessor<RegipediaShowroom>(false);
    public static RegipediaShowroom active { get { return ia.instance; } }

    public RegipediaAirShowroom airShow;

    public GameObject airDiorama;
    public GameObject wingTipTrail_1;
    public GameObject wingTipTrail_2;


    /// <summary>
    /// After DioramaUpdate exactly one of these three rim lights is active.
    /// </summary>
    [Space(10)]
    public GameObject rimLight_WP;
    public GameObject rimLight_NATO;
    public GameObject rimLight_None;

    public GameObject natoDiorama;
    public GameObject wpDiorama;

    /// <summary>
    /// Used as the flat ambient sky colour for each side; ambColor_none serves air, helo and any
    /// side without a case.
    /// </summary>
    public Color ambColor_WP;
    public Color ambColor_NATO;
    public Color ambColor_none;

    public eDioramaSide dioramaSide {
      get;
      protected set;
    }

    public eDioramaType dioramaType {
      get;
      protected set;
    }

    public RegipediaUnitShowroom unitShow_WP;
    /// <summary>
    /// The squad lists are indexed by boid number, so they need at least as many entries as the
    /// largest squad; the unit lists need at least three entries.
    /// </summary>
    public List<RegipediaBoidShowroom> boidShows_WP;
    public List<RegipediaBoidShowroom> squadBoidShows_WP;

    public RegipediaUnitShowroom unitShow_NATO;
    public List<RegipediaBoidShowroom> boidShows_NATO;
    public List<RegipediaBoidShowroom> squadBoidShows_NATO;

    /// <summary>
    /// Unity instance ID of the object the current record came from, or -1 after Clear, which
    /// forces the next Reload to run.
    /// </summary>
    private int currentShowRecordIID;

    /// <summary>
    /// Clearing on both enable and disable means no models or flat ambient survive a toggle of the
    /// showroom.
    /// </summary>
    private void OnEnable()
    {
      Clear();
    }
    private void OnDisable()
    {
      Clear();
    }
    
    /// <summary>
    /// Squad display. Weapon-squad rigs take the figure rig from the record's hwpVisualRig; other
    /// rigs use their own boidVisualRig. Each boid p goes to boidShows[p], and unused list entries
    /// stay cleared.
    /// </summary>
    public void Reload(RegipediaSquadShowRecord showRecord, eDioramaSide dioramaSide)
    {
      if (currentShowRecordIID == showRecord.squadRig.GetInstanceID())
        return;

      Clear();
      DioramaUpdate(dioramaSide, eDioramaType.Squad);

      BoidVisualRig visRig = showRecord.squadRig is UnitWpnSquadRig ? showRecord.hwpVisualRig : (showRecord.squadRig as UnitSquadRig).boidVisualRig;
      List<RegipediaBoidShowroom> boidShows = dioramaSide == eDioramaSide.NATO ? squadBoidShows_NATO : squadBoidShows_WP;
      for (int p = 0; p < showRecord.squadRig.boids.Count; p++)
      {
        boidShows[p].Reload(visRig, showRecord.squadRig.boids[p]);
      }

      currentShowRecordIID = showRecord.squadRig.GetInstanceID();
    }

    /// <summary>
    /// Aircraft always use the NATO side and the Air diorama. With no visual rig only the diorama
    /// switches and the ID is still stored, so a repeat call does nothing.
    /// </summary>
    public void Reload(RegipediaAirUnitShowRecord showRecord)
    {
      if (currentShowRecordIID == showRecord.unitParams.GetInstanceID())
        return;

      Clear();
      DioramaUpdate(eDioramaSide.NATO, eDioramaType.Air);
      if (showRecord.unitParams.visualRig != null)
      {
        airShow.Reload(showRecord);

        // The two trails are placed on the first two wingtip markers of the spawned plane, with
        // their rotations flipped by FlipAcrossY.
        var wingtips = ModelPartMarker.FindGOs(airShow.spawnedRigs[0], ModelPart.eModelPart.wingtip, true);

        wingTipTrail_1.transform.SetPositionAndRotation(wingtips[0].transform.position, wingtips[0].transform.rotation.FlipAcrossY());
        wingTipTrail_2.transform.SetPositionAndRotation(wingtips[1].transform.position, wingtips[1].transform.rotation.FlipAcrossY());
      }

      currentShowRecordIID = showRecord.unitParams.GetInstanceID();
    }

    public void Reload(RegipediaUnitShowRecord showRecord, CamoParameters camoParams, DecalParameters decalParams, eDioramaSide dioramaSide)
    {
      // When debug actions are allowed, the same-ID check is bypassed so the same unit can be
      // reloaded in place.
      if (currentShowRecordIID == showRecord.unitParams.GetInstanceID() && !GLOBALOVERRIDES.AreDebugActionsAllowed)
        return;

      Clear();

      // Helicopters get the air diorama with no side lighting and no soldier figures.
      bool isHelo = showRecord.unitParams.unitArchetype == UnitParameters.eUnitArchetype.Helo;

      if (isHelo)
        DioramaUpdate(dioramaSide, eDioramaType.Helo);
      else
        DioramaUpdate(dioramaSide, eDioramaType.Unit);

      RegipediaUnitShowroom unitShow = dioramaSide == eDioramaSide.NATO ? unitShow_NATO : unitShow_WP;
      List<RegipediaBoidShowroom> boidShows = dioramaSide == eDioramaSide.NATO ? boidShows_NATO : boidShows_WP;

      if (showRecord.unitParams.visualRig != null)
      {
        unitShow.Reload(showRecord, camoParams, decalParams);
      }

      if (showRecord.squadRig != null && !isHelo)
      {
        // Exactly three figures are shown, so the squad rig needs at least three boids.
        boidShows[0].Reload(showRecord.squadRig.boidVisualRig, showRecord.squadRig.boids[0]);
        boidShows[1].Reload(showRecord.squadRig.boidVisualRig, showRecord.squadRig.boids[1]);
        boidShows[2].Reload(showRecord.squadRig.boidVisualRig, showRecord.squadRig.boids[2]);
      }

      currentShowRecordIID = showRecord.unitParams.GetInstanceID();
    }

    public void Clear()
    {
      currentShowRecordIID = -1;
      unitShow_WP.Clear();
      unitShow_NATO.Clear();
      airShow.Clear();
      boidShows_WP.ForEach(bs => bs.Clear());
      squadBoidShows_WP.ForEach(bs => bs.Clear());
      boidShows_NATO.ForEach(bs => bs.Clear());
      squadBoidShows_NATO.ForEach(bs => bs.Clear());

      // DioramaUpdate switches ambient to Flat; Clear puts it back to Skybox and zeroes the global
      // _WETNESS shader value.
      RenderSettings.ambientMode = AmbientMode.Skybox;      
      Shader.SetGlobalFloat("_WETNESS", 0);
    }

    /// <summary>
    /// Turns off every diorama, trail and rim light and sets flat ambient to ambColor_none, then
    /// turns on only what the type needs. Air and Helo return before the side switch, so the side
    /// is ignored for them.
    /// </summary>
    private void DioramaUpdate(eDioramaSide dioramaSide, eDioramaType dioramaType)
    {

      this.dioramaType = dioramaType;
      natoDiorama.SetActive(false);
      wpDiorama.SetActive(false);
      airDiorama.SetActive(false);

      wingTipTrail_1.SetActive(false);
      wingTipTrail_2.SetActive(false);

      rimLight_NATO.SetActive(false);
      rimLight_WP.SetActive(false);
      rimLight_None.SetActive(false);

      RenderSettings.ambientMode = AmbientMode.Flat;
      RenderSettings.ambientSkyColor = ambColor_none;

      if(dioramaType == eDioramaType.Air)
      {
        rimLight_None.SetActive(true);
        airDiorama.SetActive(true);
        wingTipTrail_1.SetActive(true);
        wingTipTrail_2.SetActive(true);
        return;
      }
      else if(dioramaType == eDioramaType.Helo)
      {
        rimLight_None.SetActive(true);
        airDiorama.SetActive(true);
        return;
      }
      
      switch (dioramaSide)
      {

        case eDioramaSide.WP:
          {
            wpDiorama.SetActive(true);
            rimLight_WP.SetActive(true);
            RenderSettings.ambientSkyColor = ambColor_WP;
            break;
          }
        case eDioramaSide.NATO:
          {
            natoDiorama.SetActive(true);
            rimLight_NATO.SetActive(true);
            RenderSettings.ambientSkyColor = ambColor_NATO;
            break;
          }
      }
    }
  }

/// <summary>
/// Shows one aircraft model with its weapon models, posed at a fixed yaw and roll.
/// </summary>
public class RegipediaAirShowroom : MonoBehaviour
{
    /// <summary>
    /// baseRot is yaw and zRot is roll, in degrees, for the spawned plane.
    /// </summary>
    public float baseRot = 130f;
    public float zRot = 25f;

    /// <summary>
    /// Null until the first Reload, which builds a new list; RegipediaShowroom reads element 0 for
    /// wingtip markers.
    /// </summary>
    public List<GameObject> spawnedRigs { get; protected set; }

    public void Reload(RegipediaAirUnitShowRecord showRecord)
    {
        Clear();

        spawnedRigs = new List<GameObject>();
        SpawnRig(showRecord);
        UpdateRotations();
    }

    public void Clear()
    {
        // IsNullOrEmpty also covers the null list before the first Reload.
        if(!spawnedRigs.IsNullOrEmpty())
        {
            for (int p = 0; p < spawnedRigs.Count; p++)
            {
                Destroy(spawnedRigs[p]);
            }
            spawnedRigs.Clear();
        }

        // ClearChildren also removes anything else parented here, such as weapon models attached
        // to the plane.
        transform.ClearChildren();
    }

    private void SpawnRig(RegipediaAirUnitShowRecord showRecord)
    {
        // The plane is parented here and then moved onto this transform's position; the pose is
        // set in world space, and UpdateRotations later reapplies it in local space.
        GameObject inst = WPUtils.Instantiate(showRecord.unitParams.visualRig.planeModel, transform, false);
        
        inst.transform.position = transform.position;
        inst.transform.rotation = Quaternion.Euler(0, baseRot, zRot);
        inst.SetActive(true);

        AddWeapons(inst, showRecord.weaponPackage.weapons);
        spawnedRigs.Add(inst);

        // Runs after the weapons are added, so weapon renderers also get the showroom layer and
        // marker.
        UpdateUPRs(inst);
    }

    private void AddWeapons(GameObject inst, List<WeaponData> weaponDatas)
    {
        for (int i = 0; i < weaponDatas.Count; i++)
        {
            AirUnitWeapons.AddModels(weaponDatas[i], inst);
        }
    }

    /// <summary>
    /// Edit mode skips this, leaving the world-space rotation set at spawn.
    /// </summary>
    void UpdateRotations()
    {
        if (!Application.isPlaying)
            return;

        for (int p = 0; p < spawnedRigs.Count; p++)
        {
            spawnedRigs[p].transform.localRotation = Quaternion.Euler(0, baseRot, zRot);
        }
    }

    /// <summary>
    /// Moves the whole hierarchy to the showroom layer, then marks every UnitPartRenderer and
    /// InstancedRenderer, inactive ones included, for the showroom camera.
    /// </summary>
    private void UpdateUPRs(GameObject inst)
    {
        inst.SetLayer(GLOBALS.LAYER_REGIPEDIA_SHOW_BIT_OFFSET, true);

        var uprs = inst.GetComponentsInChildren<UnitPartRenderer>(true);
        for (int p = 0; p < uprs.Length; p++)
        {
            uprs[p].drawData.SetCamMarker(eCameraMarkers.RegipediaShowroom);
            uprs[p].drawData.SetLayer(GLOBALS.LAYER_REGIPEDIA_SHOW_BIT_OFFSET);
        }

        var irs = inst.GetComponentsInChildren<InstancedRenderer>(true);
        for (int p = 0; p < irs.Length; p++)
        {
            irs[p].drawData.SetCamMarker(eCameraMarkers.RegipediaShowroom);
            irs[p].drawData.SetLayer(GLOBALS.LAYER_REGIPEDIA_SHOW_BIT_OFFSET);
        }
    }
}

  [RequireComponent(typeof(IndependentDrawPermissionsController))]
  public class RegipediaUnitShowroom : MonoBehaviour
  {

    /// <summary>
    /// Set per Reload from the unit archetype; it selects the tilted helicopter pose and skips gun
    /// elevation.
    /// </summary>
    public bool isHeloDisplayed {
      get;
      protected set;
    }

    /// <summary>
    /// Angles in degrees: hull yaw, turret yaw, and gun elevation, which is applied as a negative X
    /// rotation.
    /// </summary>
    public float baseRot = 130f;
    public float turretRot = 33f;
    public float gunElevation = 15f;

    protected List<IndependentUnitMPIUpdater> mpis;
    protected List<GameObject> guns;
    protected List<GameObject> turrets;

    /// <summary>
    /// spawnedRigs and spawnedVisRigs are filled together, so index s in one matches index s in the
    /// other.
    /// </summary>
    protected List<GameObject> spawnedRigs;
    protected List<UnitVisualRigBase> spawnedVisRigs;

    /// <summary>
    /// The lists are rebuilt after Clear. The gun is elevated unless the visual rig is a
    /// UnitLandMPSVisualRig with addGunElevation turned off.
    /// </summary>
    public void Reload(RegipediaUnitShowRecord showRecord, CamoParameters camoParams, DecalParameters decalParams) {
      Clear();

      spawnedRigs = new List<GameObject>();
      spawnedVisRigs = new List<UnitVisualRigBase>();
      mpis = new List<IndependentUnitMPIUpdater>();
      guns = new List<GameObject>();
      turrets = new List<GameObject>();

      UnitParameters unitParams = showRecord.unitParams;
      isHeloDisplayed = unitParams.unitArchetype == UnitParameters.eUnitArchetype.Helo;
      if (unitParams.visualRig != null)
      {
        bool rotateGun = true;
        var landRig = unitParams.visualRig as UnitLandMPSVisualRig;
        if (landRig != null)
          rotateGun = landRig.addGunElevation;

        SpawnRig(showRecord, unitParams, camoParams, decalParams);
        UpdateRotations(showRecord.adjFlags, rotateGun);
      }
    }

    public void Clear() {
      if (!spawnedRigs.IsNullOrEmpty())
      {
        for (int s = 0; s < spawnedRigs.Count; s++)
        {
          // Balances the UpgradeReadiness in SpawnTemplate before the instance is destroyed.
          spawnedVisRigs[s].DegradeReadiness(false); //Ignore debug
          Destroy(spawnedRigs[s]);
        }
        spawnedRigs.Clear();
        spawnedVisRigs.Clear();
      }

      if (NullChecks.isNotNull(mpis))
        mpis.Clear();
      if (NullChecks.isNotNull(guns))
        guns.Clear();
      if (NullChecks.isNotNull(turrets))
        turrets.Clear();

      transform.ClearChildren();
    }

    /// <summary>
    /// Guns and turrets are searched before weapon models are attached, so only parts in the
    /// template and its crews are found. Crews use the record's vehCrewBoidRig only when
    /// overrideVehCrews is set.
    /// </summary>
    private void SpawnRig(RegipediaUnitShowRecord showRecord, UnitParameters unitParams, CamoParameters camoParams, DecalParameters decalParams)
    {
      GameObject inst = SpawnTemplate(unitParams.visualRig);
      unitParams.visualRig.SpawnCrews(inst, showRecord.overrideVehCrews ? showRecord.vehCrewBoidRig : null);
      FindGuns(inst);
      FindTurrets(inst);

      var mpi = inst.AddComponent<IndependentUnitMPIUpdater>();
      mpi.Init(unitParams.visualRig, camoParams, decalParams);

      for (int p = 0; p < unitParams.weaponRig.weapons.Count; p++)
      {
        unitParams.weaponRig.AddModels(unitParams.weaponRig.weapons[p], inst);
      }

      UpdateUPRs(inst);

      inst.SetActive(true);
    }

    /// <summary>
    /// Readiness is upgraded before the null-template check; a missing template throws
    /// UnityException.
    /// </summary>
    protected virtual GameObject SpawnTemplate(UnitVisualRigBase visRig)
    {
      visRig.UpgradeReadiness(false); //Ignore Debug
      if (visRig.template == null)
        throw new UnityException("VisualRig Exception: Null Template for " + visRig.name);

      GameObject inst = WPUtils.Instantiate(visRig.template, transform, false);
      inst.transform.position = transform.position;
      inst.transform.rotation = Quaternion.Euler(0, baseRot, 0);

      spawnedRigs.Add(inst);
      spawnedVisRigs.Add(visRig);

      return inst;
    }

    private void UpdateUPRs(GameObject inst)
    {
      inst.SetLayer(GLOBALS.LAYER_REGIPEDIA_SHOW_BIT_OFFSET, true);

      var uprs = inst.GetComponentsInChildren<UnitPartRenderer>(true);
      for (int p = 0; p < uprs.Length; p++)
      {
        uprs[p].drawData.SetCamMarker(eCameraMarkers.RegipediaShowroom);
        uprs[p].drawData.SetLayer(GLOBALS.LAYER_REGIPEDIA_SHOW_BIT_OFFSET);
      }

      var irs = inst.GetComponentsInChildren<InstancedRenderer>(true);
      for (int p = 0; p < irs.Length; p++)
      {
        irs[p].drawData.SetCamMarker(eCameraMarkers.RegipediaShowroom);
        irs[p].drawData.SetLayer(GLOBALS.LAYER_REGIPEDIA_SHOW_BIT_OFFSET);
      }
    }

    private void AutoUpdateRotations()
    {
      UpdateRotations(RegipediaUnitShowRecord.eAdjFlags.None, true);
    }

    /// <summary>
    /// Flags halve or skip angles: turretRot 33 with SmallerTurRot gives 16.5° yaw; gunElevation 15
    /// with SmallerGunRot gives Euler(-7.5, 0, 0). Helicopters get Euler(7, baseRot, -12) and no
    /// gun change. Turrets keep their X and Z angles and only their yaw is replaced.
    /// </summary>
    private void UpdateRotations(RegipediaUnitShowRecord.eAdjFlags adjFlags, bool rotateGun)
    {
      if (!Application.isPlaying)
        return;

      float turRotation = turretRot * (adjFlags.HasFlag(RegipediaUnitShowRecord.eAdjFlags.SmallerTurRot) ? .5f : 1f);
      float gunRotation = gunElevation * (adjFlags.HasFlag(RegipediaUnitShowRecord.eAdjFlags.SmallerGunRot) ? .5f : 1f);

      for (int p = 0; p < spawnedRigs.Count; p++)
      {
        spawnedRigs[p].transform.localRotation = isHeloDisplayed ? Quaternion.Euler(7, baseRot, -12) : Quaternion.Euler(0, baseRot, 0); ;
      }
      if (!isHeloDisplayed)
      {
        for (int p = 0; p < guns.Count; p++)
        {
          if (rotateGun && !adjFlags.HasFlag(RegipediaUnitShowRecord.eAdjFlags.NoGunRot))
            guns[p].transform.localRotation = Quaternion.Euler(-gunRotation, 0, 0);
            
        }
      }
      for (int p = 0; p < turrets.Count; p++)
      {
        if (!adjFlags.HasFlag(RegipediaUnitShowRecord.eAdjFlags.NoTurRot))
        {
          turrets[p].transform.localRotation = Quaternion.Euler(turrets[p].transform.localRotation.eulerAngles.x, turRotation, turrets[p].transform.localRotation.eulerAngles.z);
        }
      }
    }

    private void FindGuns(GameObject inst)
    {
      // Mantlet parts are preferred; gun parts are searched only when no mantlet is found.
      List<GameObject> result = ModelPart.FindGOs(ModelPart.mantlet, inst);      
      if (result.IsNullOrEmpty())
      {
        result = ModelPart.FindGOs(ModelPart.gun, inst);
      }
      guns.AddRange(result);
    }

    private void FindTurrets(GameObject inst)
    {
      // Cupolas and turrets both receive the same yaw in UpdateRotations.
      turrets.AddRange(ModelPart.FindGOs(ModelPart.cupola, inst));
      turrets.AddRange(ModelPart.FindGOs(ModelPart.turret, inst));
    }
  }

  /// <summary>
  /// Shows one posed soldier figure with its first weapon, frozen on a clip chosen from the flags
  /// and direction below.
  /// </summary>
  public class RegipediaBoidShowroom : MonoBehaviour
  {
    /// <summary>
    /// Selects which directional clip of an animation set GetAnimByDirection returns.
    /// </summary>
    public enum eBoidShowDir
    {
      Idle,
      Fwd,
      Right,
      Left,
      Back
    }

    public float baseRot = 130;
    protected GameObject inst;

    public bool useAiming = true;

    /// <summary>
    /// useLowCrouch overrides the other rifle flags; useCrounch picks the crouch sets.
    /// </summary>
    public bool useLowCrouch;
    public bool useCrounch;

    public eBoidShowDir boidShowDir;

    public GameObject mockPrefab;
    public GameObject mockInst;

    public void Reload(BoidVisualRig visRig, UnitBoidParameters boidParams)
    {
      Clear();
      // Only weapons[0] is used, so the list needs an element; it may be null, and SpawnRig then
      // skips the weapon.
      SpawnRig(visRig, boidParams.weapons[0], boidParams.animType);
      UpdateRotations();
    }

    public void Clear()
    {
      if (inst != null)
      {
        Destroy(inst);
        inst = null;
      }

      transform.ClearChildren();
    }

    /// <summary>
    /// Creates the mock only once, then resets its yaw to baseRot.
    /// </summary>
    private void UpdateMock()
    {
      if (mockInst == null)
      {
        mockInst = WPUtils.Instantiate(mockPrefab, transform.position, transform.rotation, transform);
      }
      mockInst.transform.rotation = Quaternion.Euler(0, baseRot, 0);
    }

    private void SpawnRig(BoidVisualRig rig, BoidWeaponData bwd, eBoidWpnAnimType animType)
    {
      rig.UpgradeReadiness(false);
      inst = WPUtils.Instantiate(rig.showTemplate, transform, false);
      inst.transform.position = transform.position;
      inst.transform.rotation = Quaternion.Euler(0, baseRot, 0);
      inst.SetLayer(GLOBALS.LAYER_REGIPEDIA_SHOW_BIT_OFFSET, true);

      // The BoidMPIUpdater is initialised first because the animator's Init receives it.
      var mpi = inst.GetComponentInChildren<BoidMPIUpdater>();
      mpi.Init();

      var boidAnimator = inst.GetComponent<BoidAnimator>();
      boidAnimator.Init(inst, rig.gpuAnims, mpi);

      if(bwd != null)
        AddWeapon(inst, bwd);

      // Runs after AddWeapon so the weapon's renderers also get the showroom marker and layer.
      var uprs = inst.GetComponentsInChildren<UnitPartRenderer>(true);
      for (int p = 0; p < uprs.Length; p++)
      {
        uprs[p].drawData.SetCamMarker(eCameraMarkers.RegipediaShowroom);
        uprs[p].drawData.SetLayer(GLOBALS.LAYER_REGIPEDIA_SHOW_BIT_OFFSET);
      }

      // The figure is activated before the clip is played.
      inst.SetActive(true);

      boidAnimator.Play(GetAnim(animType), 1f);
      boidAnimator.Stop();
    }

    private void AddWeapon(GameObject boid, BoidWeaponData bwd)
    {
      if (bwd.weaponModel == null) //This is fine if its a support weapon.
        return;

      // A missing right-hand prop point throws, while a missing weapon model just returns.
      GameObject ap = ModelPart.FindGO(ModelPart.prop_r, boid); //WE hardcode the right handedness here for the attach point so rifle-like units can be shown.
      if (ap == null)
        throw new UnityException("Can't find boid weapon attachement point");

      WPUtils.Instantiate(bwd.weaponModel, ap, false);
    }

    /// <summary>
    /// Rifle: low crouch returns its aim clip with no direction; otherwise aiming and crouch pick
    /// one of four sets, e.g. aiming plus crouch with Left gives animSet_CrouchAim.leftHash. Heavy
    /// weapons always use idle. Unknown types throw ArgumentException with the type name.
    /// </summary>
    private int GetAnim(eBoidWpnAnimType animType)
    {
      switch (animType)
      {
        case eBoidWpnAnimType.Rifle:
          BoidAnimSet rifleSet = null;

          if (useLowCrouch)
            return AnimSets.anim_lowcrouch_Aim;
          else
          {
            if (!useAiming)
            {
              rifleSet = useCrounch ? AnimSets.animSet_Crouch : AnimSets.animSet_Stand;
            }
            else
            {
              rifleSet = useCrounch ? AnimSets.animSet_CrouchAim : AnimSets.animSet_StandAim;
            }
          }
          return GetAnimByDirection(rifleSet);
        case eBoidWpnAnimType.LAW:
          return GetAnimByDirection(AnimSets.animSet_StandLAWAim);
        case eBoidWpnAnimType.MAW:
          return GetAnimByDirection(AnimSets.animSet_StandMAWAim);
        case eBoidWpnAnimType.HvyWpn_ATGM:
          return AnimSets.animSet_HWATGM.idleHash;

        case eBoidWpnAnimType.HvyWpn_AGL:
          return AnimSets.animSet_HWAGL.idleHash;

        default:
          throw new System.ArgumentException(animType.ToString());
      }
    }

    private int GetAnimByDirection(BoidAnimSet animSet)
    {
      switch (boidShowDir)
      {
        case eBoidShowDir.Idle:
          return animSet.idleHash;

        case eBoidShowDir.Fwd:
          return animSet.fwdHash;

        case eBoidShowDir.Right:
          return animSet.rightHash;

        case eBoidShowDir.Left:
          return animSet.leftHash;

        case eBoidShowDir.Back:
          return animSet.backHash;
        
        default:
          throw new System.ArgumentException();
      }
    }

    /// <summary>
    /// Edit mode skips this; in play mode only the local yaw is reset.
    /// </summary>
    private void UpdateRotations()
    {
      if (!Application.isPlaying)
        return;

      inst.transform.localRotation = Quaternion.Euler(0, baseRot, 0);
    }
  }
  
}
