using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments;
using meldefen.Regiments.Dismounts.Rigging;
using meldefen.Regiments.Menu.GUI.SkirmishMenu;
using meldefen.Regiments.Units;
using meldefen.Regiments.Units.Rigging;
using UnityEngine;

namespace meldefen.Player
{
    /// <summary>
    /// The model showrooms that the placeholder map holds beside its test spawners, when a test asks
    /// for them: the player's vehicle kinds, a helicopter, the aircraft that the air tac aids send
    /// and a soldier, each in the first force's markings where the showroom paints them.
    /// </summary>
    public partial class MainMenuScene
    {
        void MakeShowrooms()
        {
            var force = root.GetComponentInChildren<SkirmishTFList>(true).natoForces[0];
            var vehicles = platoons.Select(p => p.unitParameters.visualRig).OfType<UnitLandMPSVisualRig>().ToList();
            var aircraft = root.GetComponentInChildren<UnitRiggingManager>(true).rigLists[0].airRigs;
            var helo = Helicopter();
            var soldier = Soldier("Soldier");
            soldier.gpuAnims.bones = new[] { new GPUSkinningBone { name = "pelvis" } };
            const string idle = "stand_idle_rifle"; // the clip that the showroom plays
            soldier.gpuAnims.clips = new[] { new GPUSkinningClip { name = idle, hash = idle.GetHashCode(), length = 1, fps = 1,
                frames = new[] { new GPUSkinningFrame { matrices = new[] { Matrix4x4.identity } } } } };
            var markup = EngineLoop.SceneBuilders[map.internalName];
            EngineLoop.SceneBuilders[map.internalName] = s =>
            {
                markup(s);
                if (!placeTestSpawners) return;
                var showrooms = SceneRoot("Showrooms", s);
                var units = Child(showrooms, "UnitShowroom", typeof(UnitShowroom)).GetComponent<UnitShowroom>();
                (units.rigs, units.camoParams, units.decalParams) = (vehicles, force.camoParams, force.decalParams);
                var helos = Child(showrooms, "HeloShowroom", typeof(HeloShowroom)).GetComponent<HeloShowroom>();
                (helos.rigs, helos.camoParams, helos.decalParams) = (new List<UnitParameters> { helo }, force.camoParams, force.decalParams);
                Child(showrooms, "AirUnitShowroom", typeof(AirUnitShowroom)).GetComponent<AirUnitShowroom>().rigs = aircraft;
                Child(showrooms, "BoidShowroom", typeof(BoidShowroom)).GetComponent<BoidShowroom>().rigs = new List<BoidVisualRig> { soldier };
                for (int i = 0; i < showrooms.transform.childCount; i++)
                    showrooms.transform.GetChild(i).position = new Vector3(100 * i, 0, -300);
                SceneFields.Fill(showrooms);
                showrooms.SetActive(true);
            };
        }

        /// <summary>
        /// A helicopter kind: the helicopter model rig over a blank model with its hull and two
        /// rotors named as the rigger finds them, one blank texture set, no weapons.
        /// </summary>
        static UnitParameters Helicopter()
        {
            var unit = Asset<UnitParameters>("Helicopter");
            unit.unitArchetype = UnitParameters.eUnitArchetype.Helo;
            var rig = Asset<UnitHeloMPSVisualRig>("HelicopterRig");
            unit.visualRig = rig;
            rig.physicsRig = Asset<UnitPhysicsRig>("HelicopterPhysicsRig");
            BlankModel(rig, "HelicopterModel", "hull", "rotor_main", "blades_main", "rotor_tail", "blades_tail");
            rig.mainRefSet = TextureSet();
            unit.weaponRig = Asset<UnitWeaponRig>("HelicopterWeaponRig");
            return unit;
        }

        /// <summary>
        /// A blank soldier: the GPU-skinned rig over a blank mesh, its baked animation one texel
        /// with no bones or clips (a caller adds those it plays), a blank texture set each for body,
        /// skin and helmet.
        /// </summary>
        static BoidVisualRig Soldier(string name)
        {
            var rig = Asset<BoidVisualRig>(name + "Rig");
            rig.gpuAnims = Asset<GPUSkinningAnimation>(name + "Anims");
            (rig.gpuAnims.textureWidth, rig.gpuAnims.textureHeight) = (1, 1);
            rig.gpuAnimsRawData = new TextAsset(new byte[8]);
            rig.propFadePrefab = EngineLoop.CreatePrefab(name + "PropFade");
            (rig.mainRefSets, rig.skinRefSets, rig.helmetRefSets) = (new List<TextureAssRefSet> { TextureSet() },
                new List<TextureAssRefSet> { TextureSet() }, new List<TextureAssRefSet> { TextureSet() });
            return rig;
        }
    }
}
