using System;
using System.Linq;
using System.Runtime.CompilerServices;
using meldefen.Regiments;
using meldefen.Regiments.Aircraft;
using meldefen.Regiments.Audio;
using meldefen.Regiments.GUI.WorldGUI.TacAid;
using meldefen.Regiments.Projectiles;
using meldefen.Regiments.Projectiles.Warheads;
using meldefen.Regiments.TacAids;
using meldefen.Regiments.Units.Rigging;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Menu.GUI.SkirmishMenu;
using UnityEngine;

namespace meldefen.Player
{
    /// <summary>
    /// The battle's own numbers in the content: each mode's income parameters earn deployment
    /// points over time (a flat income curve at the base rate), an Attack battle's AI allies start
    /// with points to buy their first platoons.
    /// </summary>
    public partial class MainMenuScene
    {
        void MakeBattle()
        {
            foreach (var mode in modes)
            {
                var parser = mode.guiSetupPrefab.GetComponent<GameModeSetupParserBase>();
                foreach (var field in parser.GetType().GetFields().Where(f => f.FieldType == typeof(IncomeParameters) && f.Name != "zeroIncome"))
                {
                    var income = (IncomeParameters)field.GetValue(parser);
                    income.DPincomeCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
                    // An Attack battle's allied AI starts with the price of two platoons to buy.
                    if (parser is AtkGameModeSetupParser && field.Name.StartsWith("ai")) income.startingDP = 800;
                    // The player starts with the tac aid points to call each of the force's tac aids once.
                    if (field.Name == "playerIncome") income.startingTP = 20;
                }
            }
        }

        /// <summary>
        /// One tac aid of each kind that the player's forces offer, bought through the tac aid
        /// panel: an artillery strike firing shells on a ballistic arc, and an air strike whose
        /// aircraft drops bombs from its gun-end marker. Each has its target and placement visuals;
        /// the aircraft's model, icon, flares and sounds are blank placeholders, its rig in the
        /// rigging list that prepares it.
        /// </summary>
        void MakeTacAids()
        {
            var arty = Asset<ArtyTacAidParameters>("Artillery");
            var shell = Shell("ArtilleryShell", typeof(ProjectileMover_TAArtyBallistic));
            shell.GetComponent<ProjectileMover_TAArtyBallistic>().arcCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
            arty.projectileRecords.Add(new ArtyTacAidParameters.ArtyTAProjRecord { projectileToSpawn = shell });

            var air = Asset<AirStrikeTacAidParameters>("AirStrike");
            air.airUnit = Asset<AirUnitParameters>("StrikeAircraft");
            air.airUnit.audioRig = Asset<AirUnitAudioRig>("StrikeAircraftAudio");
            foreach (var field in typeof(AirUnitAudioRig).GetFields())
                field.SetValue(air.airUnit.audioRig, Asset<SoundParameters>("StrikeAircraft" + field.Name));
            var rig = air.airUnit.visualRig = Asset<AirUnitVisualRig>("StrikeAircraftRig");
            rig.model = EngineLoop.CreatePrefab("StrikeAircraftModel");
            Child(rig.model, "GunEnd", typeof(ModelPartMarker)).GetComponent<ModelPartMarker>().query = new ModelPartQuery(ModelPart.eModelPart.gun_end);
            rig.iconPrefab = EngineLoop.CreatePrefab("StrikeAircraftIcon");
            rig.flaresPrefab = EngineLoop.CreatePrefab("StrikeAircraftFlares", typeof(PoolReturn_ParticleSystems));
            Child(rig.flaresPrefab, "Flares", typeof(ParticleSystem));
            root.GetComponentInChildren<UnitRiggingManager>(true).rigLists[0].airRigs.Add(rig);
            air.airPackage = Asset<AreaAirPackageParameters>("StrikePackage");
            air.airPackage.weapons.Add(new WeaponData { projectilePrefab = Shell("Bomb", typeof(ProjectileMover_Aimed)) });

            var tacAids = new TacAidParametersBase[] { arty, air };
            foreach (var tacAid in tacAids)
            {
                tacAid.targetPrefab = RootPrefab<TacAidTargetVisuals>(tacAid.name + "Target");
                tacAid.placementPrefab = RootPrefab<TacAidPlacementVisuals>(tacAid.name + "Placement");
                tacAid.placeSound = Asset<SoundParameters>(tacAid.name + "PlaceSound");
            }
            var tfList = root.GetComponentInChildren<SkirmishTFList>(true);
            foreach (var force in tfList.natoForces.Concat(tfList.warpacForces))
                force.mainBody.tacAidArticles = tacAids.Select(tacAid =>
                {
                    var article = (TacAidArticle)RuntimeHelpers.GetUninitializedObject(typeof(TacAidArticle));
                    article.tacAidParameters = tacAid;
                    return article;
                }).ToList();
        }

        /// <summary>
        /// A projectile prefab with the given mover: its modules hold their references to one
        /// another (as the editor sets them), and both warheads deal area damage.
        /// </summary>
        static GameObject Shell(string name, Type mover)
        {
            var prefab = EngineLoop.CreatePrefab(name, typeof(ProjectileNexus), typeof(ProjectileCore), typeof(ProjectileValues), typeof(ProjectileWarheads), mover);
            var nexus = prefab.GetComponent<ProjectileNexus>();
            nexus.core = prefab.GetComponent<ProjectileCore>();
            nexus.values = prefab.GetComponent<ProjectileValues>();
            nexus.warheads = prefab.GetComponent<ProjectileWarheads>();
            nexus.movement = prefab.GetComponent<ProjectileMover_Basic>();
            foreach (var module in prefab.GetComponents<ProjectileBaseClass>())
            {
                module.core = nexus.core;
                module.values = nexus.values;
                module.warheads = nexus.warheads;
                module.movement = nexus.movement;
            }
            var warhead = Asset<AreaWarhead>(name + "Warhead");
            var damage = Asset<AreaDamageParameters>(name + "Damage");
            damage.damageRadius = damage.suppressionRadius = 50;
            damage.damage = new FloatRange(5, 10);
            warhead.areaDamage.Add(damage);
            nexus.warheads.hardWarhead = nexus.warheads.softWarhead = warhead;
            return prefab;
        }
    }
}
