/*
 * Builds and manages the hidden prototype objects for GPU-skinned boids. The first
 * UpgradeReadiness loads the body, helmet and skin texture sets and then builds three objects
 * under a shared "* Rigs" folder: a template, a show copy with fewer LOD levels, and a dead copy
 * with its own animator and DeadBoidController. Readiness moves from None to OnDisplay or InGame
 * on upgrade, and to Cold on degrade, which asks loaded sets for their lowest mips. The shared
 * material combines a bone-matrix texture read from raw bytes with texture arrays built from each
 * set list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.Units;
using meldefen.Regiments.Units.Rigging;
using meldefen.Regiments.InstancedDrawers;
using UnityEngine;

namespace meldefen.Regiments.Dismounts.Rigging
{
    [CreateAssetMenu(menuName = "Rigs/BoidVisualRig")]
    public class BoidVisualRig : ScriptableObject
    {
        /// <summary>
        /// Set when PrepareAssets finishes. Because it is NonSerialized, it is not stored in the
        /// asset and starts false each session.
        /// </summary>
        [NonSerialized] protected bool isPrepared;

        [Header("Source Mesh:")]
        public GPUSkinningAnimation gpuAnims;
        public TextAsset gpuAnimsRawData;
        public Mesh gpuAnimMesh;
        public Material gpuAnimMaterial; // source (template) material for creating animator material

        public GameObject propFadePrefab;
        public GameObject trenchPrefab;

        /// <summary>
        /// Runtime sets loaded from the matching ref-set lists in PrepareAssets. They are null
        /// until the first upgrade.
        /// </summary>
        private List<TextureSet> mainSet;
        private List<TextureSet> skinSets;
        private List<TextureSet> helmetSets;

        /// <summary>
        /// List order sets the slice order in the texture arrays, and list length becomes the
        /// shader's variant count.
        /// </summary>
        public List<TextureAssRefSet> mainRefSets;
        public List<TextureAssRefSet> skinRefSets;
        public List<TextureAssRefSet> helmetRefSets;

        // hack to keep existing save compat
        public bool hackSwapSkinHelmetSets;

        /// <summary>
        /// Built by PrepareAssets, replaced on the next prepare and destroyed by Init once the rig
        /// has left None.
        /// </summary>
        [HideInInspector] public GameObject template;
        [HideInInspector] public GameObject showTemplate;
        [HideInInspector] public GameObject deadTemplate;
        // leave this alone,it cannot be assigned (auto-magic)
        [HideInInspector] public Material mainMaterial;

        /// <summary>
        /// None means nothing is built. OnDisplay and InGame mean the assets exist and the highest
        /// mips are requested. Cold means the assets exist but the lowest mips are requested.
        /// </summary>
        protected UnitVisualRigBase.eVisRigReadiness readiness;

        public virtual void Init()
        {
            // Destruction happens only if a prepare has run, so the next UpgradeReadiness rebuilds
            // from scratch.
            if (readiness != UnitVisualRigBase.eVisRigReadiness.None)
            {
                DestroyImmediate(template);
                DestroyImmediate(deadTemplate);
            }
            readiness = UnitVisualRigBase.eVisRigReadiness.None;
        }

        public void UpgradeReadiness(bool addedInGame)
        {
            // Only the first upgrade from None builds the assets. A rig that is Cold or already
            // ready keeps its objects and only has its mips raised.
            if (readiness == UnitVisualRigBase.eVisRigReadiness.None)
                PrepareAssets();

            mainSet.ForEach(s => s.RequestHighestMip());
            helmetSets.ForEach(s => s.RequestHighestMip());
            skinSets.ForEach(s => s.RequestHighestMip());

            // InGame is sticky: InGame plus false stays InGame, None or Cold plus true becomes
            // InGame, and Cold plus false becomes OnDisplay.
            readiness = (readiness == UnitVisualRigBase.eVisRigReadiness.InGame || addedInGame) ?
                UnitVisualRigBase.eVisRigReadiness.InGame :
                UnitVisualRigBase.eVisRigReadiness.OnDisplay;
        }

        public void DegradeReadiness(bool forceHard)
        {
            // A soft degrade leaves an InGame rig untouched, so only a forced degrade can bring an
            // in-game rig back to Cold.
            if (forceHard == false && readiness == UnitVisualRigBase.eVisRigReadiness.InGame)
                return;

            // The set lists are filled only by PrepareAssets, so at None there are no lists to
            // touch.
            if (readiness != UnitVisualRigBase.eVisRigReadiness.None)
            {
                mainSet.Where(s => s.isSet).ForEach(s => s.RequestLowestMip());
                helmetSets.Where(s => s.isSet).ForEach(s => s.RequestLowestMip());
                skinSets.Where(s => s.isSet).ForEach(s => s.RequestLowestMip());
            }

            // Degrading never lifts None to Cold, so an unprepared rig stays unprepared.
            readiness = readiness == UnitVisualRigBase.eVisRigReadiness.None ?
                UnitVisualRigBase.eVisRigReadiness.None :
                UnitVisualRigBase.eVisRigReadiness.Cold;
        }

        /// <summary>
        /// The order matters. The sets load first because MakeDetailMaterial reads them. The show
        /// copy is made before AddPropFade, so it lacks the prop fade, while the dead copy is made
        /// after and inherits it.
        /// </summary>
        private void PrepareAssets()
        {
            GameObject folder = LazyInit.FindOrInitObjectByName("* Rigs");

            // load texture sets
            mainSet = mainRefSets.Select(s => s.LoadTextureSet()).ToList();
            helmetSets = helmetRefSets.Select(s => s.LoadTextureSet()).ToList();
            skinSets = skinRefSets.Select(s => s.LoadTextureSet()).ToList();

            /// create template
            template = MakeTemplate(folder);

            // make show template
            showTemplate = MakeShowTemplate(folder);

            // add prop fade
            AddPropFade(template);

            // dead template
            deadTemplate = MakeDeadTemplate(template, folder);

            isPrepared = true;
        }

        /// <summary>
        /// The forced degrade runs before the references are released, so mip requests go to sets
        /// that are still loaded. Readiness ends at Cold, or stays None if the rig was never
        /// prepared.
        /// </summary>
        public void UnloadAssets()
        {
            DegradeReadiness(true);

            mainRefSets.ForEach(s => s.Release());
            helmetRefSets.ForEach(s => s.Release());
            skinRefSets.ForEach(s => s.Release());
        }

        /// <summary>
        /// The object takes the asset's name and starts inactive. It is rigged before the renderer
        /// and animator are added. This is also where mainMaterial is assigned, which is why it
        /// cannot be set by hand.
        /// </summary>
        protected GameObject MakeTemplate(GameObject folder)
        {
            /// create template
            GameObject go = new GameObject(name);
            go.transform.SetParent(folder.transform);
            go.layer = GLOBALS.LAYER_UNIT_ACTIVE_BIT_OFFSET;
            go.SetActive(false);

            BoidRigger rigger = new BoidRigger();
            rigger.Rig(go);

            // main material
            mainMaterial = MakeDetailMaterial();

            BoidMPIUpdater bmi = go.AddComponent<BoidMPIUpdater>();
            BoidPartRenderer bpr = go.AddComponent<BoidPartRenderer>();
            // The template may draw at LOD0 through LOD2, while the show copy narrows this to LOD0
            // and LOD1.
            UnitDrawPermissions upr = new UnitDrawPermissions(eUPRLODFlags.LOD0 | eUPRLODFlags.LOD1 | eUPRLODFlags.LOD2, true, false);
            bpr.Init(upr, 8, gpuAnimMesh, mainMaterial);
            bpr.AddTRS(go.transform);

            // create anims
            BoidAnimator boidAnimator = go.AddComponent<BoidAnimator>();
            // The animator gets the same BoidMPIUpdater instance that the renderer's object holds,
            // so both work through one updater.
            boidAnimator.Init(go, gpuAnims, bmi);

            return go;
        }

        protected GameObject MakeShowTemplate(GameObject folder)
        {
            // Copies the template, with its rigged parts and components, and only narrows the draw
            // permissions.
            GameObject showTemplate = WPUtils.Instantiate(template, folder);
            BoidPartRenderer bpr = showTemplate.GetComponent<BoidPartRenderer>();
            bpr.SetPermissions(new UnitDrawPermissions(eUPRLODFlags.LOD0 | eUPRLODFlags.LOD1, true, false));
            return showTemplate;
        }

        protected GameObject MakeDeadTemplate(GameObject template, GameObject folder)
        {
            // make dead template
            GameObject deadTemplate = WPUtils.Instantiate(template, folder.transform);
            // The "_Dead" suffix keeps the copy distinct from the template, which carries the
            // asset name.
            deadTemplate.name = template.name + "_Dead";
            deadTemplate.SetActive(false);

            BoidMPIUpdater bmiShared = deadTemplate.GetComponent<BoidMPIUpdater>();

            BoidAnimator deadAnimator = deadTemplate.AddComponent<BoidAnimator>();
            // Animator is initialised on the dead copy while sharing the dead copy's own
            // updater.
            deadAnimator.Init(deadTemplate, gpuAnims, bmiShared);
            // The controller gets the copy's animator and updater, so dead boids never drive the
            // template's instance data.
            deadTemplate.AddComponent<DeadBoidController>().Init(deadTemplate, deadAnimator, bmiShared);

            return deadTemplate;
        }

        protected void AddPropFade(GameObject go)
        {
            GameObject propFadeGO = WPUtils.Instantiate(propFadePrefab, go.transform);
            // The prop fade sits one unit above the model's origin and is scaled up five times.
            propFadeGO.transform.localPosition = new Vector3(0, 1, 0);
            propFadeGO.transform.localScale = Vector3.one * 5;
        }

        protected virtual Material MakeDetailMaterial()
        {
            // Each call creates a new material copied from gpuAnimMaterial and keeps that
            // material's name.
            Material mat = new Material(gpuAnimMaterial) { name = gpuAnimMaterial.name };

            // assignments
            mat.EnableKeyword("ROOTOFF_BLENDOFF");

            mat.SetTexture("_GPUSkinning_TextureMatrix", CreateTexture2D(gpuAnimsRawData, gpuAnims));
            // Each bone uses three pixels per frame, so 20 bones give 60 pixels per frame.
            mat.SetVector("_GPUSkinning_TextureSize_NumPixelsPerFrame", new Vector4(gpuAnims.textureWidth, gpuAnims.textureHeight, gpuAnims.bones.Length * 3, 0));

            mat.SetTexture("_BodyAlbedoAtlas", MakeTextureArray("_BodyAlbedoAtlas", mainSet.Select(s => s.albedo).ToList()));
            mat.SetTexture("_BodyNormalAtlas", MakeTextureArray("_BodyNormalAtlas", mainSet.Select(s => s.normal).ToList(), true));
            mat.SetTexture("_BodyMaskAtlas", MakeTextureArray("_BodyMaskAtlas", mainSet.Select(s => s.mask).ToList(), true));
            mat.SetFloat("_BodyVarCount", mainSet.Count);

            // When the swap flag is set, skin sets fill the helmet atlases and helmet sets fill
            // the skin atlases. The stored lists are unchanged.
            var helmetSetFinal = hackSwapSkinHelmetSets ? skinSets : helmetSets;
            var skinSetFinal = hackSwapSkinHelmetSets ? helmetSets : skinSets;

            mat.SetTexture("_HelmetAlbedoAtlas", MakeTextureArray("_HelmetAlbedoAtlas", helmetSetFinal.Select(s => s.albedo).ToList()));
            mat.SetTexture("_HelmetNormalAtlas", MakeTextureArray("_HelmetNormalAtlas", helmetSetFinal.Select(s => s.normal).ToList(), true));
            mat.SetTexture("_HelmetMaskAtlas", MakeTextureArray("_HelmetMaskAtlas", helmetSetFinal.Select(s => s.mask).ToList(), true));
            mat.SetFloat("_HelmetVarCount", helmetSetFinal.Count);

            mat.SetTexture("_SkinAlbedoAtlas", MakeTextureArray("_SkinAlbedoAtlas", skinSetFinal.Select(s => s.albedo).ToList()));
            mat.SetTexture("_SkinNormalAtlas", MakeTextureArray("_SkinNormalAtlas", skinSetFinal.Select(s => s.normal).ToList(), true));
            mat.SetTexture("_SkinMaskAtlas", MakeTextureArray("_SkinMaskAtlas", skinSetFinal.Select(s => s.mask).ToList(), true));
            mat.SetFloat("_SkinVarCount", skinSetFinal.Count);

            return mat;
        }

        protected Texture2D CreateTexture2D(TextAsset textureRawData, GPUSkinningAnimation anim)
        {
            // Point filtering and a linear half-float format keep the matrix values from being
            // blended or colour-converted. Apply(false, true) leaves the texture non-readable on
            // the CPU.
            Texture2D tex = new Texture2D(anim.textureWidth, anim.textureHeight, TextureFormat.RGBAHalf, false, linear: true) { name = "GPUSkinningTextureMatrix" };
            tex.filterMode = FilterMode.Point;
            // The raw bytes must match width × height × 8, since RGBAHalf uses 8 bytes per pixel.
            tex.LoadRawTextureData(textureRawData.bytes);
            tex.Apply(false, true);
            return tex;
        }

        /// <summary>
        /// Size and format come from the first texture, so an empty list throws at index 0, and all
        /// textures must share dimensions and format.
        /// </summary>
        protected Texture2DArray MakeTextureArray(string texName, List<Texture2D> textures, bool isLinear = false)
        {
            int count = textures.Count;

            Texture2D firstTex = textures[0];

            // The name combines the asset's name with the atlas name, which makes errors
            // traceable.
            Texture2DArray texArr = new Texture2DArray(firstTex.width, firstTex.height, count, firstTex.format, true, isLinear)
            {
                filterMode = FilterMode.Bilinear,
                name = name + texName,
            };

            try
            {
                // Copies every mip of each source on the GPU, so sources need matching mip counts
                // with the array; no Apply follows, as it would upload the empty CPU-side copy
                // over them.
                for (int i = 0; i < count; ++i)
                    for (int j = 0; j < textures[i].mipmapCount; ++j)
                        Graphics.CopyTexture(textures[i], 0, j, texArr, i, j);
            }
            catch (Exception e)
            {
                // Logs which rig and atlas failed, then rethrows, so prepare stops instead of
                // returning a partial array.
                Debug.LogError("BoidVisualRig Exception for " + name + ", texture atlas " + texName);
                throw e;
            }

            return texArr;
        }
    }
}
