using System.Collections.Generic;
using meldefen.Regiments;
using meldefen.Regiments.InstancedDrawers;
using meldefen.Regiments.Units;
using meldefen.Regiments.Units.Rigging;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace meldefen.Player
{
    /// <summary>
    /// The units' shared rigs: the vehicle rig that the skirmish forces' combat kinds (and the
    /// tutorials' kinds) are built with.
    /// </summary>
    public partial class MainMenuScene
    {
        /// <summary>
        /// Makes a platoon kind a vehicle: the land archetype with the land model rig over a blank
        /// model whose parts are named as the riggers find them (hull, turret, gun and its gun end,
        /// where the weapon rig's projectile spawners attach), one blank texture set, blank move
        /// effects, prop fade and trench.
        /// </summary>
        static void VehicleRig(PlatoonParameters platoon)
        {
            var unit = platoon.unitParameters;
            unit.unitArchetype = UnitParameters.eUnitArchetype.Land;
            var rig = Asset<UnitLandMPSVisualRig>(platoon.name + "LandRig");
            rig.physicsRig = unit.visualRig.physicsRig;
            unit.visualRig = rig;
            BlankModel(rig, platoon.name + "Model", "hull", "turret", "gun", "gun_end");
            rig.mainRefSet = TextureSet();
            rig.moveEffects = Asset<UnitLandMoveEffectsRig>(platoon.name + "MoveEffects");
            var effect = EngineLoop.CreatePrefab(platoon.name + "Effect", typeof(PresentationElements));
            SceneFields.Fill(effect);
            rig.moveEffects.moveDustPrefab = rig.moveEffects.moveDirtPrefab = rig.moveEffects.trackTrailPrefab =
                rig.moveEffects.moveWaterPrefab = rig.propFadePrefab = effect;
            rig.trenchPrefab = EngineLoop.CreatePrefab(platoon.name + "Trench", typeof(UnitTrenchController), typeof(FadeMPIUpdater));
            SceneFields.Fill(rig.trenchPrefab);
        }

        /// <summary>
        /// A blank model for a model rig, loaded by its address, with empty parts named as its
        /// riggers find them.
        /// </summary>
        static void BlankModel(UnitModelVisualRigBase rig, string name, params string[] parts)
        {
            var model = EngineLoop.CreatePrefab(name);
            foreach (var part in parts)
                Child(model, part);
            Resources.Add(model.name, model);
            rig.meshObjectARef = new AssetReference(model.name);
        }

        /// <summary>
        /// A texture set whose three textures are one blank texture, imported with streaming mip
        /// maps as the rigs request its mip levels.
        /// </summary>
        static TextureAssRefSet TextureSet()
        {
            var texture = new Texture2D(1, 1) { name = "BlankUnitTexture", streamingMipmaps = true };
            Resources.Add(texture.name, texture);
            var key = new AssetReference(texture.name);
            return new TextureAssRefSet { albedoRef = key, normalRef = key, maskRef = key };
        }
    }
}
