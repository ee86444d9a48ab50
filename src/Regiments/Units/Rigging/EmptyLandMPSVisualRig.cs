/*
 * A visual rig asset that builds empty placeholders instead of a model: a bare GameObject named
 * after the asset, plus a "_Dead" copy of it, both parented under the "* Rigs" object and put on
 * the active-unit layer. Both templates get the Squad physics rig components. The remaining
 * overrides do nothing: turret scan is refused, no crews spawn, bounds are not updated, and the
 * unit's move effects are cleared. UpgradeReadiness builds the templates only when readiness is
 * None and always ends at InGame, and DegradeReadiness only resets readiness to None, so the next
 * upgrade builds new templates.
 */
using meldefen.Regiments.Dismounts.Rigging;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Units.Rigging
{
    [CreateAssetMenu(menuName = "Rigs/EmptyVisualRig")]
    public class EmptyLandMPSVisualRig : UnitVisualRigBase
    {
        public override bool isTurretScanAllowed
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// If PrepareAssets throws, the rig name is logged and the exception is rethrown, so
        /// readiness is left unchanged.
        /// </summary>
        public override void UpgradeReadiness(bool addedInGame)
        {
            if (readiness == eVisRigReadiness.None)
            {
                try
                {
                    PrepareAssets();
                }
                catch
                {
                    Debug.LogError("VisualRig Exception for " + name);
                    throw;
                }
            }

            readiness = eVisRigReadiness.InGame;
        }

        private void PrepareAssets()
        {
            var rigsFolder = LazyInit.FindOrInitObjectByName("* Rigs").transform;
            template = MakeSharedTemplate(name, rigsFolder);
            // The dead template is cloned before any physics components are added, so each
            // template receives its components separately below.
            deadTemplate = MakeDeadTemplate(template, rigsFolder);

            // wasPhysRigApplied is set only after both templates received the Squad components, so
            // this pair of calls runs once per flag state.
            if (!wasPhysRigApplied)
            {
                physicsRig.AddRigsComponents(template, UnitParameters.eUnitArchetype.Squad);
                physicsRig.AddRigsComponents(deadTemplate, UnitParameters.eUnitArchetype.Squad);

                wasPhysRigApplied = true;
            }
        }
        private GameObject MakeSharedTemplate(string unitName, Transform folder)
        {
            var sharedTemplate = new GameObject(unitName + "_Rig");

            sharedTemplate.transform.SetParent(folder);
            sharedTemplate.SetLayer(GLOBALS.LAYER_UNIT_ACTIVE_BIT_OFFSET, true);

            return sharedTemplate;
        }
        private GameObject MakeDeadTemplate(GameObject template, Transform folder)
        {
            var deadTemplate = Object.Instantiate(template);
            deadTemplate.name = template.name + "_Dead";

            deadTemplate.transform.SetParent(folder);
            deadTemplate.SetLayer(GLOBALS.LAYER_UNIT_ACTIVE_BIT_OFFSET, true);

            return deadTemplate;
        }

        public override void DegradeReadiness(bool forceHard)
        {
            readiness = eVisRigReadiness.None;
        }
        public override void UnloadAssets()
        {
            base.UnloadAssets();
        }

        public override void AddRigsComponents(UnitCore unitCore, UnitConstructor.UnitNexus nexus, ref List<UnitBaseClass> componentsToLink)
        {
            // Only clears move effects; no components are added to componentsToLink.
            nexus.moveEffects = null;
            return;
        }

        public override void SpawnCrews(GameObject instance, BoidVisualRig boidVisRig = null)
        {
            return;
        }

        protected override void UpdateBounds(GameObject sourceObject)
        {
            return;
        }
    }
}
