/*
 * Builds the live and wreck templates for a ground vehicle from an addressable mesh and up to four
 * texture reference sets, and manages their mip levels through readiness changes. UpgradeReadiness
 * validates the mesh and main set, then on the first call from None runs PrepareAssets. That step
 * loads and copies the mesh, adds extra parts, loads the optional sets, raises mips and builds
 * materials. It then merges clutter, rigs the shared template and its dead clone, applies physics,
 * rigs rendering and releases the temporary objects. AddRigsComponents later equips each spawned
 * unit with move effects, turret and cupola controllers, gun elevation, a wheel chassis and a prop
 * fade object. SpawnCrews adds crew from a given or default boid rig.
 */
using meldefen.Regiments.Dismounts.Rigging;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using static meldefen.Regiments.Units.Rigging.UnitModelVisualRigBase;
using Debug = UnityEngine.Debug;

namespace meldefen.Regiments.Units.Rigging {
  /// <summary>
  /// 地上用ビジュアルリグ
  /// </summary>
  [CreateAssetMenu(menuName = "Rigs/UnitLandVisualRig")]
  public class UnitLandMPSVisualRig : UnitModelVisualRigBase {
    [Header("Material-related:")]
    public Material baseCamoMaterial;

    public Material baseTrackMaterial;

    public Material baseDecalMaterial;

    public eMGMat mg2SetTargetPart = eMGMat.ToMG_2;
    private TextureSet mainSet;

    /// <summary>
    /// The chassis and MG sets stay null when their reference set is unset; every use below checks
    /// for that before touching them.
    /// </summary>
    private TextureSet chassisSet;

    private TextureSet mgSet;

    private TextureSet mg2Set;

    /// <summary>
    /// Required: UpgradeReadiness throws when it is null or not set, before any asset is built.
    /// </summary>
    public TextureAssRefSet mainRefSet;

    public TextureAssRefSet chassisRefset;

    public TextureAssRefSet mgRefSet;

    //mainにocculusion入れたのでこっち使わないかも
    public TextureAssRefSet mg2RefSet;

    public bool swapMGsetSubmeshIndices;

    /// <summary>
    /// Passed through to UnitWheelChassis.Init; within this class only Tracked is tested, through
    /// isTrack.
    /// </summary>
    public enum eChassisType {
      Tracked,
      Wheel_Anim1Axle,
      Wheel_Anim2Axle,
      Wheel_Anim3Axle,
      Wheel_NoAxleAnims,
      Jeep
    }

    /// <summary>
    /// Written to _HackTrackClip on the chassis material, only for a Tracked chassis that has a
    /// chassis texture set.
    /// </summary>
    public float hackTrackYClip = 1.0f;

    [Space(5)]
    public UnitLandMoveEffectsRig moveEffects;

    [Space(3)]
    public GameObject propFadePrefab;

    [Space(3)]
    public GameObject trenchPrefab;

    public float trenchOffset = 0;
    [Space(5)]
    public bool flipTurretAcrossY;

    public bool wheeled_allWheelsAreSame = true;

    public bool allowTurretScan = true;
    /// <summary>
    /// Lets the base rig expose allowTurretScan as its turret-scan switch.
    /// </summary>
    public override bool isTurretScanAllowed { get { return allowTurretScan; } }

    public bool addGunElevation = true;
    /// <summary>
    /// Applied only when a mantlet or gun marker was found and given a UnitGunElevation.
    /// </summary>
    public float defaultGunElevation = 0;

    public bool useExtendedLOD2;

    public bool drawExtras = true;

    /// <summary>
    /// When true, the rotating controller goes on the hull part instead of the turret part.
    /// </summary>
    public bool isRotateByHull = false;

    public eMGMat mgSetTargetPart;//MGが別テクスチャの場合、どこにマッピングするか

    public ModelPart.eModelPart glassAttach;
    public eWeaponAttach mgAttachment = eWeaponAttach.ToCupola;
    public eWeaponAttach mg2Attachment = eWeaponAttach.ToCupola_2;
    public eWeaponAttach coaxAttachment = eWeaponAttach.ToGun;
    public eWeaponAttach gunAttachment;
    public eWeaponAttach atgmAttachment;

    public eChassisType chassisType;

    public bool bmp3Hack;//ボギーに直接つけるものはオフセットの問題でOcculusionが生成されないのでそれのハックを加える

    [Space(5)]
    public ModelPart.eModelPart decal1_Attachment;

    public ModelPart.eModelPart decal2_Attachment = ModelPart.eModelPart.turret;
    public ModelPart.eModelPart decal3_Attachment = ModelPart.eModelPart.turret;

    private List<ModelPart.eModelPart> DecalAttachList = new List<ModelPart.eModelPart>() {
      ModelPart.eModelPart.hull,
      ModelPart.eModelPart.turret,
      ModelPart.eModelPart.gun,
    };
    public bool switchDecals2n3;

    [Space(5)]
    public BoidVisualRig defaultCrewRig;
    public BoidVisualRig defaultNBCCrewRig;

    [Space(5)]
    public GameObject clutter;
    public Material clutterMat;
    /// <summary>
    /// Clutter parts are merged into the mesh copy in ProduceCombinedSourceObject whenever clutter
    /// is set.
    /// </summary>
    public int clutterVariantsCount = 5;

    [HideInInspector]
    public Material mainMatInstance;

    [HideInInspector]
    public Material chassisMatInstance;

    [HideInInspector]
    public Material mgMatInstance;

    [HideInInspector]
    public Material mg2MatInstance;

    [HideInInspector]
    public Material decal1MatInstance;

    [HideInInspector]
    public Material decal2MatInstance;

    [HideInInspector]
    public Material decal3MatInstance;

    private bool isTrack {
      get {
        return chassisType == eChassisType.Tracked;
      }
    }

    /// <summary>
    /// The mesh and main-set checks run on every call, so a misconfigured rig throws even when it
    /// is already built. Readiness becomes InGame when addedInGame is true or it already was
    /// InGame. For example, an InGame rig upgraded with false stays InGame, while a Cold rig
    /// upgraded with false becomes OnDisplay.
    /// </summary>
    public override void UpgradeReadiness(bool addedInGame) {
      if (meshObjectARef == null || !meshObjectARef.RuntimeKeyIsValid()) {
        throw new UnityException("VisualRig Exception: " + name + " has no mesh defined");
      }
      if (mainRefSet == null || !mainRefSet.isSet) {
        throw new UnityException("VisualRig Exception: " + name + " has no main TexSet");
      }

      if (readiness == eVisRigReadiness.None) {
        //ステートがundone　-> insceneに移行するときには必ずundoneから呼ばれる
        try {
          PrepareAssets();
        } catch {
          Debug.LogError("VisualRig Exception for " + name);
          throw;
        }
      }

      UpgradeTextures();

      readiness =
        readiness == eVisRigReadiness.InGame || addedInGame
        ? eVisRigReadiness.InGame
        : eVisRigReadiness.OnDisplay;
    }

    /// <summary>
    /// Without forceHard an InGame rig keeps its state and mips. None stays None so that the next
    /// upgrade still runs PrepareAssets; any other state becomes Cold.
    /// </summary>
    public override void DegradeReadiness(bool forceHard) {
      if (!forceHard && readiness == eVisRigReadiness.InGame) {
        return;
      }

      DegradeTextures();

      readiness =
        readiness == eVisRigReadiness.None
        ? eVisRigReadiness.None
        : eVisRigReadiness.Cold;
    }

    /// <summary>
    /// The optional sets are released under the same isSet test PrepareAssets used to load them;
    /// mainRefSet is released unconditionally because UpgradeReadiness requires it.
    /// </summary>
    public override void UnloadAssets() {
      base.UnloadAssets();
      //ここでrefsetからアンロード処理
      mainRefSet.Release();
      if (chassisRefset.isSet) {
        chassisRefset.Release();
      }
      if (mgRefSet.isSet) {
        mgRefSet.Release();
      }
      if (mg2RefSet.isSet) {
        mg2RefSet.Release();
      }
    }

    /// <summary>
    /// Emitter spots come from hullBounds, set by UpdateBounds in PrepareAssets. They sit at local
    /// height zero, inset 0.2 from the bounds edges, and are turned into world points by targetObj.
    /// Example: bounds x from -1.5 to 1.5, z from -3 to 3 and centre 0 give dust and water at
    /// (0,0,-2.8), dirt at (-1.3,0,-2.8) and (1.3,0,-2.8), and trails at (-1.3,0,0) and (1.3,0,0).
    /// </summary>
    private MoveEffectsController AddMoveEffects(GameObject targetObj) {
      var hullCenter = hullBounds.center;
      var hullMin = hullBounds.min;
      var hullMax = hullBounds.max;

      var dustGOs = new List<GameObject>();
      var waterGOs = new List<GameObject>();

      var frontCenter = targetObj.transform.TransformPoint(new Vector3(hullCenter.x, 0, hullMin.z + 0.2f));
      var backLeft = targetObj.transform.TransformPoint(new Vector3(hullMin.x + 0.2f, 0, hullCenter.z));
      var backRight = targetObj.transform.TransformPoint(new Vector3(hullMax.x - 0.2f, 0, hullCenter.z));

      var minXminZ = targetObj.transform.TransformPoint(new Vector3(hullMin.x + 0.2f, 0, hullMin.z + 0.2f));
      var maxXminZ = targetObj.transform.TransformPoint(new Vector3(hullMax.x - 0.2f, 0, hullMin.z + 0.2f));

      //normal wheel
      dustGOs.Add(Instantiate(
        moveEffects.moveDustPrefab,
        frontCenter, Quaternion.identity,
        targetObj.transform));
      dustGOs.Add(Instantiate(
        moveEffects.moveDirtPrefab,
        minXminZ, Quaternion.identity,
        targetObj.transform));
      dustGOs.Add(Instantiate(
        moveEffects.moveDirtPrefab,
        maxXminZ, Quaternion.identity,
        targetObj.transform));

      dustGOs.Add(Instantiate(
        moveEffects.trackTrailPrefab,
        backLeft, Quaternion.identity,
        targetObj.transform));
      dustGOs.Add(Instantiate(
        moveEffects.trackTrailPrefab,
        backRight, Quaternion.identity,
        targetObj.transform));

      waterGOs.Add(Instantiate(
        moveEffects.moveWaterPrefab,
        frontCenter, Quaternion.identity,
        targetObj.transform));

      // Dirt and trail objects go into the dust list, so the controller gets five dust emitters
      // and one water emitter.
      var mec = targetObj.AddComponent<MoveEffectsController>();
      mec.Init(dustGOs, waterGOs, 0.25f);
      return mec;
    }

    public override void AddRigsComponents(
      UnitCore unitCore,
      UnitConstructor.UnitNexus nexus,
      ref List<UnitBaseClass> componentsToLink) {
      nexus.moveEffects = AddMoveEffects(unitCore.visTemplateInstance.gameObject);

      // turretCon is assigned only on the turret branch; cupolaCon is always added.
      UnitLandTurretController turretCon, cupolaCon;

      if (isRotateByHull) {
        var hullTurretController = RigUtils.AddTurret<UnitLandHullTurretController>(unitCore.gameObject, ModelPart.eModelPart.hull);
        componentsToLink.Add(hullTurretController);
      } else {
        turretCon = RigUtils.AddTurret<UnitLandTurretController>(unitCore.gameObject, ModelPart.eModelPart.turret);
        componentsToLink.Add(turretCon);
      }

      cupolaCon = RigUtils.AddTurret<UnitLandTurretController>(unitCore.gameObject, ModelPart.eModelPart.cupola);
      componentsToLink.Add(cupolaCon);

      // Elevation goes on the mantlet marker, falling back to the gun marker. If neither exists no
      // elevation is added there and defaultGunElevation goes unused, while MG parts still receive
      // their component.
      if (addGunElevation) {
        //トップビューだけでも問題なくやりたいからまんとれからあたりする方向で・・・
        UnitGunElevation gunGe = null;
        var mantletGO = ModelPartMarker.FindGO(unitCore.gameObject, ModelPart.eModelPart.mantlet);
        if (mantletGO == null) {
          mantletGO = ModelPartMarker.FindGO(unitCore.gameObject, ModelPart.eModelPart.gun);
        }

        if (mantletGO != null) {
          gunGe = mantletGO.AddComponent<UnitGunElevation>();
        }

        //MGは中でコントローラーを参照しているので、一応つけとかないとだめ
        ModelPartMarker.AddComponent<UnitGunElevation>(unitCore.gameObject, ModelPart.eModelPart.MG);

        if (gunGe != null) {
          gunGe.defaultElevation = defaultGunElevation;
        }
      }

      // Every wheels marker found on the unit is handed to the chassis together with chassisType.
      var chassis = unitCore.gameObject.AddComponent<UnitWheelChassis>();
      var wheels = ModelPartMarker.FindGOs(unitCore.gameObject, ModelPart.eModelPart.wheels);
      chassis.Init(unitCore, chassisType, wheels);

      //ここはパーティクルエフェクト系
      var prop = WPUtils.Instantiate(
        propFadePrefab, unitCore.transform, false);
      prop.transform.localPosition = new Vector3(0, 1.5f, 0);
      prop.transform.localScale = new Vector3(16, 9, 22);
    }

    /// <summary>
    /// 装甲車
    /// </summary>
    private GameObject MakeSharedTemplate(
      string unitName,
      GameObject meshObj,
      Transform folder,
      LandModelRigger rigger) {
      // Unlike the helo rigger, this one receives the rig itself in Rig.
      var sharedTemplate = rigger.Rig(unitName, meshObj, this);

      //ここまで終わったらモデルを階層に移行
      sharedTemplate.transform.SetParent(folder);

      // Additive point rigs go onto the template root when attachAdditivePointsToBase is set,
      // otherwise onto its hull part.
      RigUtils.AddAdditivePointRigs(
        attachAdditivePointsToBase ? sharedTemplate : ModelPart.FindGO(ModelPart.hull, sharedTemplate),
        additivePointRigs, false);
      //これからつけるもの以外がワールド化してあると位置がくるうので、先にAdditivePointによるRigをいれておかなければいけません

      if (!additivePointRigs.IsNullOrEmpty()) {
        // The lookup collects every CrewModelPartData under the template, including those brought
        // in by the additive rigs just added.
        var lkup = sharedTemplate.AddComponent<CrewModelPartLookup>();
        lkup.cmpds = sharedTemplate.GetComponentsInChildren<CrewModelPartData>().ToList();
      }

      return sharedTemplate;
    }

    private GameObject MakeDeadTemplate(
      GameObject template, GameObject meshObj, Transform folder) {
      var deadTemplate = Instantiate(template);

      deadTemplate.name = template.name + "_Dead";
      deadTemplate.transform.SetParent(folder);

      deadTemplate.SetLayer(GLOBALS.LAYER_UNIT_ACTIVE_BIT_OFFSET, true);

      return deadTemplate;
    }

    /// <summary>
    /// Adds the clutter prefab's turret and hull clutter parts to the working mesh copy as additive
    /// rigs, before bounds are updated and templates are rigged, so both templates carry them.
    /// Nothing happens when clutter is null.
    /// </summary>
    private void ProduceCombinedSourceObject(GameObject sourceObject) {
      if (clutter != null) {
        var clu1 = ModelPart.FindGOs(ModelPart.clutter_turret, clutter);
        var clu2 = ModelPart.FindGOs(ModelPart.clutter_hull, clutter);

        if (clu1 != null) {
          RigUtils.AddAdditivePointRigs(sourceObject, clu1, true);
        }
        if (clu2 != null) {
          RigUtils.AddAdditivePointRigs(sourceObject, clu2, true);
        }
      }
    }

    /// <summary>
    /// テクスチャセットから、各差し替えマテリアルを形成する
    /// </summary>
    private void PrepareMaterials() {
      //---- 母体を作る
      mainMatInstance = MakeDetailMaterial(baseCamoMaterial, mainSet, "_mainMat");

      //予め調べ、排除を可能な状態にしておく

      if (chassisSet != null && chassisSet.isSet) {
        // A chassis material exists only when a chassis set was loaded; otherwise
        // chassisMatInstance stays unset.
        chassisMatInstance = MakeDetailMaterial(baseTrackMaterial, chassisSet, "_chassisMat");
        //履帶の車やホバークラフトが対象でUV参照ビューを出す時につけるシェーダーハック

        if (isTrack) {
          chassisMatInstance.SetFloat("_HackTrackClip", hackTrackYClip);
        }
      }

      if (mgSet != null && mgSet.isSet) {
        mgMatInstance = MakeDetailMaterial(baseCamoMaterial, mgSet, "_mgMat");
        // The MG materials render one queue step after the main material and have _MakeCamo set to
        // 0.
        mgMatInstance.renderQueue = mainMatInstance.renderQueue + 1;
        mgMatInstance.SetFloat("_MakeCamo", 0);
      }

      if (mg2Set != null && mg2Set.isSet) {
        mg2MatInstance = MakeDetailMaterial(baseCamoMaterial, mg2Set, "_mg2Mat");
        mg2MatInstance.renderQueue = mainMatInstance.renderQueue + 1;
        mg2MatInstance.SetFloat("_MakeCamo", 0);
      }

      // The three decal instances share baseDecalMaterial and differ only in _DecalType, which is
      // 0, 1 and 2 here, while the helo rig uses 3.
      decal1MatInstance = Instantiate(baseDecalMaterial);
      decal1MatInstance.SetFloat("_DecalType", 0);
      decal2MatInstance = Instantiate(baseDecalMaterial);
      decal2MatInstance.SetFloat("_DecalType", 1);
      decal3MatInstance = Instantiate(baseDecalMaterial);
      decal3MatInstance.SetFloat("_DecalType", 2);
    }

    /// <summary>
    /// Textures are loaded and raised to top mips before PrepareMaterials uses them. Clutter is
    /// merged before UpdateBounds and template rigging, and the temporary mesh objects are
    /// destroyed only after the live and dead templates have been rigged from them.
    /// </summary>
    private void PrepareAssets() {
      //---------アドレスのロード
      var meshobj = meshObjectARef.InstantiateSync(out meshHandle);
      meshobj.name = meshObjectARef.RuntimeKey + "_SourceCopy";

      if (meshobj == null) {
        throw new UnityException("Mesh Object reference is null for " + name);
      }

      meshObject = WPUtils.Instantiate(meshobj);
      meshObject.name = meshObjectARef.RuntimeKey + "_Temp";

      //extraPartのロード
      RigUtils.AddExtraParts(meshObject, extraParts);

      //テクスチャのロード
      mainSet = mainRefSet.LoadTextureSet();

      if (chassisRefset.isSet) {
        chassisSet = chassisRefset.LoadTextureSet();
      }

      if (mgRefSet.isSet) {
        mgSet = mgRefSet.LoadTextureSet();
      }

      if (mg2RefSet.isSet) {
        mg2Set = mg2RefSet.LoadTextureSet();
      }

      //mip変えて読み込む
      UpgradeTextures();

      //---------テクスチャの反映と、母体作り
      PrepareMaterials();

      ProduceCombinedSourceObject(meshObject);

      // The templates are parented under the "* Rigs" folder object, found or created by name.
      var folder = LazyInit.FindOrInitObjectByName("* Rigs").transform;

      var landRigger = new LandModelRigger();

      UpdateBounds(meshObject);

      //母体作り
      template = MakeSharedTemplate(name, meshObject, folder, landRigger);
      deadTemplate = MakeDeadTemplate(template, meshObject, folder);

      //ダメージリングみたいなやつをアタッチする
      //なぜかアセットで入れてくれない人がいるので、スクリプトで追加
      if (!wasPhysRigApplied) {
        //未アタッチなら
        physicsRig.AddRigsComponents(template, UnitParameters.eUnitArchetype.Land);
        physicsRig.AddRigsComponents(deadTemplate, UnitParameters.eUnitArchetype.Land);
        wasPhysRigApplied = true;
      }

      //描画機構のリギング
      var rigger = new LandRenderingRigger(this, meshObject, template);
      rigger.Rig();

      //墜落状態リギング
      var deadRigger = new DeadLandRenderingRigger(mainMatInstance, meshObject, deadTemplate);
      deadRigger.Rig();

      //ロード用ハンドルの解放
      if (meshHandle.IsValid()) {
        Addressables.Release(meshHandle);
      }

      //全部コピーし終わったのでオブジェクト解放
      if (meshObject != null) {
        meshObjectARef.ReleaseInstance(meshObject);
        Destroy(meshObject);
        Destroy(meshobj);
      }
    }

    /// <summary>
    /// 高メモリモードに変更した時に読み込む（元が低メモリモードの）テクスチャの準備
    /// </summary>
    private void UpgradeTextures() {
      // Optional sets are skipped when not loaded; mainSet is requested without a check.
      RigUtils.RequestHighestMip(mainSet);

      if (mgSet != null && mgSet.isSet) {
        RigUtils.RequestHighestMip(mgSet);
      }
      if (mg2Set != null && mg2Set.isSet) {
        RigUtils.RequestHighestMip(mg2Set);
      }
      if (chassisSet != null && chassisSet.isSet) {
        RigUtils.RequestHighestMip(chassisSet);
      }
    }

    /// <summary>
    /// Every set is checked here, mainSet included, because a degrade can come before PrepareAssets
    /// has ever loaded anything.
    /// </summary>
    private void DegradeTextures() {
      if (mainSet != null && mainSet.isSet) {
        RigUtils.RequestLowestMip(mainSet);
      }

      if (mgSet != null && mgSet.isSet) {
        RigUtils.RequestLowestMip(mgSet);
      }
      if (mg2Set != null && mg2Set.isSet) {
        RigUtils.RequestLowestMip(mg2Set);
      }
      if (chassisSet != null && chassisSet.isSet) {
        RigUtils.RequestLowestMip(chassisSet);
      }
    }

    /// <summary>
    /// Nothing spawns when defaultCrewRig is null, even if boidVisRig is given; otherwise a passed
    /// rig takes precedence over the default.
    /// </summary>
    public override
      void SpawnCrews(GameObject instance, BoidVisualRig boidVisRig) {
      if (defaultCrewRig == null) {
        return; //select nothing
      }
      RigUtils.AddCrew(instance,
        boidVisRig == null ? defaultCrewRig : boidVisRig);
    }
  }
}
