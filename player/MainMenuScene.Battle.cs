using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using meldefen.Regiments;
using meldefen.Regiments.Aircraft;
using meldefen.Regiments.Audio;
using meldefen.Regiments.GUI.WorldGUI.TacAid;
using meldefen.Regiments.Projectiles;
using meldefen.Regiments.Projectiles.Warheads;
using meldefen.Regiments.TacAids;
using meldefen.Regiments.Vision;
using meldefen.Regiments.Units.Rigging;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Menu.GUI.SkirmishMenu;
using UnityEngine;

namespace meldefen.Player
{
    /// <summary>
    /// The battle's own numbers in the content: each mode's income parameters earn deployment
    /// points over time (a flat income curve at the base rate), the player and an Attack battle's AI
    /// allies start with points to buy their first platoons.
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
                    // The player starts with the price of two platoons and the tac aid points to call
                    // each of the force's tac aids once.
                    if (field.Name == "playerIncome") (income.startingDP, income.startingTP) = (800, 20);
                }
            }
        }

        /// <summary>
        /// One tac aid of each kind that the code offers, in the player's forces and bought through
        /// the tac aid panel: an artillery strike firing shells on a ballistic arc, an air strike and
        /// an air patrol whose aircraft fires from its gun-end marker, a buff on the platoons in its
        /// radius and a sensor. Each has its target and placement visuals; the aircraft's model,
        /// icon, flares and sounds are blank placeholders, its rig in the rigging list that
        /// prepares it.
        /// </summary>
        void MakeTacAids()
        {
            var arty = Asset<ArtyTacAidParameters>("Artillery");
            var shell = Shell("ArtilleryShell", typeof(ProjectileMover_TAArtyBallistic));
            shell.GetComponent<ProjectileMover_TAArtyBallistic>().arcCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
            arty.projectileRecords.Add(new ArtyTacAidParameters.ArtyTAProjRecord { projectileToSpawn = shell });

            var aircraft = Asset<AirUnitParameters>("Aircraft");
            aircraft.audioRig = Asset<AirUnitAudioRig>("AircraftAudio");
            foreach (var field in typeof(AirUnitAudioRig).GetFields())
                field.SetValue(aircraft.audioRig, Asset<SoundParameters>("Aircraft" + field.Name));
            var rig = aircraft.visualRig = Asset<AirUnitVisualRig>("AircraftRig");
            rig.model = EngineLoop.CreatePrefab("AircraftModel");
            Child(rig.model, "GunEnd", typeof(ModelPartMarker)).GetComponent<ModelPartMarker>().query = new ModelPartQuery(ModelPart.eModelPart.gun_end);
            rig.iconPrefab = EngineLoop.CreatePrefab("AircraftIcon");
            rig.flaresPrefab = EngineLoop.CreatePrefab("AircraftFlares", typeof(PoolReturn_ParticleSystems));
            Child(rig.flaresPrefab, "Flares", typeof(ParticleSystem));
            root.GetComponentInChildren<UnitRiggingManager>(true).rigLists[0].airRigs.Add(rig);
            var weapons = new List<WeaponData> { new WeaponData { projectilePrefab = Shell("AircraftRound", typeof(ProjectileMover_Aimed)) } };

            var air = Asset<AirStrikeTacAidParameters>("AirStrike");
            air.airUnit = aircraft;
            air.airPackage = Asset<AreaAirPackageParameters>("StrikePackage");
            air.airPackage.weapons = weapons;
            var patrol = Asset<AirPatrolTacAidParameters>("AirPatrol");
            patrol.airUnit = aircraft;
            patrol.airPackage = Asset<CAPAirPackageParameters>("PatrolPackage");
            patrol.airPackage.weapons = weapons;
            var buff = Asset<AffectTacAidParameters>("Buff");
            buff.buffEffectPrefab = EngineLoop.CreatePrefab("BuffEffect");
            var sensor = Asset<SensorTacAidParameters>("Recon");
            sensor.sensorParameters = Asset<SensorParameters>("ReconSensor");
            sensor.effectPrefab = RootPrefab<TacAidTargetEffects>("ReconEffect");

            var tacAids = new (TacAidParametersBase tacAid, Type target, Type placement)[] {
                (arty, typeof(TacAidTargetVisuals), typeof(TacAidPlacementVisuals)),
                (air, typeof(TacAidTargetVisuals), typeof(AirStrikeTacAidPlacementVisuals)),
                (patrol, typeof(AirPatrolTacAidTargetVisuals), typeof(AirPatrolTacAidPlacementVisuals)),
                (buff, typeof(TacAidTargetVisuals), typeof(TacAidPlacementVisuals)),
                (sensor, typeof(TacAidTargetVisuals), typeof(TacAidPlacementVisuals)) };
            foreach (var (tacAid, target, placement) in tacAids)
            {
                tacAid.targetPrefab = RootPrefab(tacAid.name + "Target", target);
                tacAid.placementPrefab = RootPrefab(tacAid.name + "Placement", placement);
                tacAid.placeSound = Asset<SoundParameters>(tacAid.name + "PlaceSound");
            }
            var tfList = root.GetComponentInChildren<SkirmishTFList>(true);
            foreach (var force in tfList.natoForces.Concat(tfList.warpacForces))
                force.mainBody.tacAidArticles = tacAids.Select(t =>
                {
                    var article = (TacAidArticle)RuntimeHelpers.GetUninitializedObject(typeof(TacAidArticle));
                    article.tacAidParameters = t.tacAid;
                    return article;
                }).ToList();
        }

        /// <summary>
        /// A projectile prefab with the given mover: its modules hold their references to one
        /// another (as the editor sets them), and both warheads deal area damage.
        /// </summary>
        static GameObject Shell(string name, Type mover)
        {
            var prefab = Projectile(name, typeof(ProjectileNexus), typeof(ProjectileCore), typeof(ProjectileValues), typeof(ProjectileWarheads), mover);
            var nexus = prefab.GetComponent<ProjectileNexus>();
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
