/*
 * Turns a helicopter mesh asset into reusable live and wreck templates and manages their texture
 * quality through readiness changes. The first UpgradeReadiness call from None runs PrepareAssets.
 * It loads the addressable mesh and copies it, loads the main texture set, builds the material
 * instances and rigs the shared template and its dead clone. It then adds pilots and releases the
 * load handle and temporary objects. Later upgrades and degrades only switch mip levels and the
 * readiness state. AddRigsComponents equips each spawned unit with movement effects and a turret
 * controller, and UnloadAssets releases the main texture reference set.
 */
using meldefen.Regiments.Dismounts.Rigging;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Debug = UnityEngine.Debug;

namespace meldefen.Regiments.Units.Rigging {
  [CreateAssetMenu(menuName = "Rigs/UnitHeloVisualRig")]
  public class UnitHeloMPSVisualRig : UnitModelVisualRigBase {
    [Header("Material-related:")]
    public Material baseCamoMaterial;
    public Material baseRotorMaterial;
    public Material baseDecalMaterial;
    private TextureSet mainSet;
    public TextureAssRefSet mainRefSet;
    public float rotorSpeed = 4;
    public Texture2D mainRotorTex;
    public Texture2D tailRotorTex;
    public bool rotateTailByY;

    public bool addDecals = true;

    public UnitHeloMoveEffectsRig moveEffects;

    public List<GameObject> debrisPrefabs;
    public GameObject wreckPrefab;

    [Space(5)]
    public GameObject pilotRig;

    [HideInInspector]
    public Material mainMatInstance;

    [HideInInspector]
    public Material mainRotorMatInstance;

    [HideInInspector]
    public Material tailRotorMatInstance;

    [HideInInspector]
    public Material decal3MatInstance;

    /// <summary>
    /// Assets are built only when readiness is None; an exception from that build is logged with
    /// the rig name and rethrown, so readiness is left unchanged. Every successful call then
    /// requests top mips and sets InGame or OnDisplay purely from addedInGame, so an InGame rig
    /// upgraded with false becomes OnDisplay.
    /// </summary>
    public override void UpgradeReadiness(bool addedInGame) {
      if (readiness == eVisRigReadiness.None) {
        //ステートがundone　-> insceneに移行するときには必ずundoneから呼ばれる
        try {
          PrepareAssets();
        } catch {
          Debug.LogError("VisualRig Exception for " + name);
          throw;
        }
      }

      //低mip->高mip
      RigUtils.RequestHighestMip(mainSet);
      RigUtils.RequestHighestMip(mainRotorTex);
      RigUtils.RequestHighestMip(tailRotorTex);

      readiness = (addedInGame ? eVisRigReadiness.InGame : eVisRigReadiness.OnDisplay);
    }

    /// <summary>
    /// Without forceHard an InGame rig is left as is. mainSet is guarded because it stays null
    /// until PrepareAssets has run. None stays None so that a later upgrade still builds the
    /// assets; any other state becomes Cold.
    /// </summary>
    public override void DegradeReadiness(bool forceHard) {
      if (!forceHard && readiness == eVisRigReadiness.InGame) {
        return;
      }

      //高mip->低mip
      if (mainSet != null && mainSet.isSet) {
        RigUtils.RequestLowestMip(mainSet);
      }

      RigUtils.RequestLowestMip(mainRotorTex);
      RigUtils.RequestLowestMip(tailRotorTex);

      readiness = (readiness == eVisRigReadiness.None ? eVisRigReadiness.None : eVisRigReadiness.Cold);
    }

    /// <summary>
    /// Only the main reference set is released here; the rotor textures are plain serialized
    /// fields.
    /// </summary>
    public override void UnloadAssets() {
      base.UnloadAssets();
      //ここでrefsetからアンロード処理
      mainRefSet.Release();
    }

    public override
      void AddRigsComponents(
        UnitCore unitCore,
        UnitConstructor.UnitNexus nexus,
        ref List<UnitBaseClass> componentsToLink)
    {
      // Effects are parented to the spawned unit's visual template instance, not to the UnitCore
      // object.
      nexus.moveEffects = AddMoveEffects(unitCore, unitCore.visTemplateInstance.gameObject);

      componentsToLink.Add(RigUtils.AddTurret<UnitHeloTurretController>(nexus.hullGO));
    }

    /// <summary>
    /// The order matters: materials must exist before the rendering riggers run, and the dead
    /// template is cloned only after the shared one is rigged, so it carries the same additive
    /// rigs. The temporary mesh objects are destroyed last, after every template has copied from
    /// them. wasPhysRigApplied lives on this asset, so physics components are added once even if
    /// PrepareAssets runs again.
    /// </summary>
    protected void PrepareAssets() {
      if (meshObjectARef == null || !meshObjectARef.RuntimeKeyIsValid()) {
        throw new UnityException(name + " has no mesh defined");
      }
      //---------アドレスのロード
      var srcObj = meshObjectARef.InstantiateSync(out meshHandle);
      srcObj.name = meshObjectARef.RuntimeKey + "_SourceCopy";
      if (srcObj == null) {
        throw new UnityException("Mesh Object reference is null for " + name);
      }

      // A second copy is rigged, so extra parts and rigging change meshObject rather than the
      // addressable instance; both are destroyed at the end.
      meshObject = WPUtils.Instantiate(srcObj);
      meshObject.name = meshObjectARef.RuntimeKey + "_Temp";

      //extraPartのロード
      RigUtils.AddExtraParts(meshObject, extraParts);

      //テクスチャのロード
      mainSet = mainRefSet.LoadTextureSet();
      RigUtils.RequestHighestMip(mainSet);//ロード時に完全に読み込む

      //---------テクスチャの反映と、母体作り
      PrepareMaterials();

      //---------モデルの整理
      var folder = LazyInit.FindOrInitObjectByName("* Rigs").transform;

      UpdateBounds(meshObject);

      var helomr = new HeloModelRigger(this);

      // The shared template is built from meshObject and moved under the "* Rigs" folder object.
      template = MakeSharedTemplate(name, meshObject, folder, helomr);
      deadTemplate = MakeDeadTemplate(meshObject, template, folder);
      if (!wasPhysRigApplied) {
        physicsRig.AddRigsComponents(template, UnitParameters.eUnitArchetype.Helo);
        physicsRig.AddRigsComponents(deadTemplate, UnitParameters.eUnitArchetype.Helo);
        wasPhysRigApplied = true;
      }

      //描画機構のリギング
      var heloRenderingRigger = new HeloRenderingRigger(this, meshObject, template);
      // Rendering is rigged separately on the live and the dead template, each paired with the
      // same mesh copy.
      heloRenderingRigger.Rig();

      //墜落状態のリギング
      var deadHeloRenderingRigger = new DeadHeloRenderingRigger(this, meshObject, deadTemplate);
      deadHeloRenderingRigger.Rig();

      //パイロットリギング
      if (pilotRig != null) {
        AddPilot(template);
      }

      //ロード用ハンドルの解放
      if (meshHandle.IsValid()) {
        Addressables.Release(meshHandle);
      }

      //全部コピーし終わったのでオブジェクト解放
      if (meshObject != null) {
        // The addressable instance is released before the local copies are destroyed.
        meshObjectARef.ReleaseInstance(meshObject);
        Destroy(this.meshObject);
        Destroy(srcObj);
      }
    }

    private MoveEffectsController AddMoveEffects(
      UnitCore unitCore,
      GameObject targetObj)
    {
      var dustGO = Instantiate(
        moveEffects.moveDustPrefab,
        targetObj.transform.position, Quaternion.identity,
        targetObj.transform);
      var waterGO = Instantiate(
        moveEffects.moveWaterPrefab,
        targetObj.transform.position, Quaternion.identity,
        targetObj.transform);

      var mec = targetObj.AddComponent<MoveEffectsController>();
      // One dust and one water object are passed, unlike the five dust emitters the land rig
      // builds.
      mec.Init(dustGO.AsList(), waterGO.AsList(), 6f);
      return mec;
    }

    /// <summary>
    /// 機銃等なしの共有するリギングを行う。これを基に機銃や砲門を使用するリギングを行う
    /// </summary>
    private GameObject MakeSharedTemplate(
        string unitName,
        GameObject meshObject,
        Transform folder,
        HeloModelRigger rigger)
    {
      // The rigger returns a new object; meshObject itself stays a temporary source.
      var sharedTemplate = rigger.Rig(unitName, meshObject);

      //ここまで終わったらモデルを階層に移行
      sharedTemplate.transform.SetParent(folder);

      RigUtils.AddAdditivePointRigs(
        sharedTemplate,
        additivePointRigs,
        false);

      return sharedTemplate;
    }

    private GameObject MakeDeadTemplate(
      GameObject meshObject, GameObject template, Transform folder)
    {
      var deadTemplate = WPUtils.Instantiate(template);
      deadTemplate.name = template.name + "_Dead";
      deadTemplate.transform.SetParent(folder.transform);

      deadTemplate.SetLayer(GLOBALS.LAYER_UNIT_ACTIVE_BIT_OFFSET, true);

      return deadTemplate;
    }

    /// <summary>
    /// The two rotor materials share baseRotorMaterial but get separate instances with their own
    /// texture; the single decal instance uses type 3.
    /// </summary>
    private void PrepareMaterials() {
      mainMatInstance = MakeDetailMaterial(baseCamoMaterial, mainSet, "_mainMat");

      mainRotorMatInstance = MakeRotorMaterial(baseRotorMaterial, mainRotorTex, "_main");
      tailRotorMatInstance = MakeRotorMaterial(baseRotorMaterial, tailRotorTex, "_tail");
      decal3MatInstance = Instantiate(baseDecalMaterial);
      decal3MatInstance.SetFloat("_DecalType", 3);
    }

    private Material MakeRotorMaterial(
      Material baseMaterial, Texture2D mainTex, string postfix)
    {
      // DontUnloadUnusedAsset keeps the instance alive through Unity's unused-asset unloading
      // while it is not referenced by a scene.
      var rotorMat = new Material(baseMaterial) {
        hideFlags = HideFlags.DontUnloadUnusedAsset
      };
      rotorMat.SetTexture("_MainTex", mainTex);

      // Named after the rig plus the postfix, for example "X_main" and "X_tail" for a rig named X.
      rotorMat.name = name + postfix;
      return rotorMat;
    }

    /// <summary>
    /// Each crew_main marker gets its own pilot, parented to it and aligned to its world pose. A
    /// pilotRig on a template without such markers throws, which aborts PrepareAssets.
    /// </summary>
    private void AddPilot(GameObject template) {
      var pilotPointList = ModelPartMarker.FindGOs(
         template, ModelPart.eModelPart.crew_main);

      if (pilotPointList.IsNullOrEmpty()) {
        throw new UnityException("Trying to add pilot to helo with no pilot point");
      }

      foreach (var pilotPoint in pilotPointList) {
        var pilotGuy = Instantiate(
          pilotRig, pilotPoint.transform);

        pilotGuy.transform.position = pilotPoint.transform.position;
        pilotGuy.transform.rotation = pilotPoint.transform.rotation;
        pilotGuy.SetActive(true);
      }
    }

    /// <summary>
    /// Crew is not spawned per instance; pilots are already part of the template through AddPilot.
    /// </summary>
    public override void SpawnCrews(GameObject instance,
                                    BoidVisualRig boidVisRig = null) {
      //no-op
    }
  }
}
