/*
 * Builds one platoon as a new GameObject from a PlatoonConstructionData. Construct creates the
 * root object and calls AddCoreComponents. That method adds each platoon component, records it in
 * a PlatoonNexus and queues it in componentsToLink. CacheLinks then copies every nexus reference
 * into each queued component, and only after that does CustomInitialization seed health, callsign,
 * camo, modes, ammo, experience and optional modules from the construction data. Last, a child
 * center object that follows the platoon is attached. The constructor first applies task-force
 * camo and decal overrides to the data it is given.
 */
using System;
using UnityEngine;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Platoons.Modules;
using meldefen.Regiments.UserActions;
using System.Collections.Generic;

namespace meldefen.Regiments
{

    public class PlatoonConstructor
    {
        protected Commander commander;
        protected PlatoonParameters pltParams;
        protected PlatoonConstructionData pcd;

        /// <summary>
        /// Every component added through AddPltComponent waits here until Construct links it, and
        /// the list is emptied afterwards. Components added with plain AddComponent are never
        /// queued.
        /// </summary>
        List<PlatoonBaseClass> componentsToLink; //to not do GetComponent cache when not necessary

        public PlatoonConstructor(Commander commander, PlatoonConstructionData pcd)
        {
            this.commander = commander;
            this.pltParams = pcd.pltParams;
            this.pcd = pcd;

            // Runs before any component exists, so the camo and decal choice in
            // CustomInitialization already reflects the task force override.
            MakeOverrides(pcd);

            this.componentsToLink = new List<PlatoonBaseClass>(capacity: 32);
        }

        protected void MakeOverrides(PlatoonConstructionData pcd)
        {
            TaskForce tf = pcd.taskForce;
            // Overrides apply only with a task force whose parameters set overrideCamoNDecals.
            // Camo and decals are replaced independently and only when non-null, so a task force
            // can override one and leave the other as it was.
            if (tf != null && tf.parameters.overrideCamoNDecals)
            {
                TaskForceParameters tfParams = tf.parameters;

                if (tfParams.camoParams != null)
                    pcd.camoParams = tfParams.camoParams;

                if (tfParams.decalParams != null)
                    pcd.decalParams = tfParams.decalParams;
            }
        }

        public PlatoonCore Construct(string pltName)
        {
            GameObject coreGO = new GameObject(pltName);
            coreGO.transform.position = pcd.position;
            coreGO.transform.rotation = pcd.rotation;
            // Puts the root on the layer given by GLOBALS.LAYER_PLATOON_ACTIVE_BIT_OFFSET.
            coreGO.layer = GLOBALS.LAYER_PLATOON_ACTIVE_BIT_OFFSET;

            // A fresh nexus per platoon collects the references that CacheLinks later hands to
            // every component.
            PlatoonNexus nexus = new PlatoonNexus();

            PlatoonCore pltCore = AddCoreComponents(coreGO, nexus, pltParams);

            // Linking waits until all components exist, so each component also receives siblings
            // that were added after it. Nexus fields for modules that were not added, such as
            // dismounts on a non-mechanized platoon, are passed on as null.
            componentsToLink.ForEach(c =>
            {
                CacheLinks(c, nexus);
            });
            componentsToLink.Clear(); //cached already - clear so not to hold reference needlessly

            // Must follow linking, because the init calls below reach sibling components through
            // the fields CacheLinks just set.
            CustomInitialization(pltCore);

            //add child object that follows pltcore, to host ground sensors, because the regular core is lagging too far behind with position update in movement controller
            GameObject centerGO = new GameObject(pltName + "Center");
            centerGO.transform.SetParent(coreGO.transform);
            centerGO.AddComponent<FollowPlatoon>().target = pltCore;
            pltCore.centerTransform = centerGO.transform;

            return pltCore;
        }

        /// <summary>
        /// Unity runs Awake inside AddComponent, before CacheLinks has filled the sibling fields,
        /// so no component can rely on them at that point. Each nexus field is set right after its
        /// component is added, and events and core come first.
        /// </summary>
        protected PlatoonCore AddCoreComponents(GameObject coreGO, PlatoonNexus nexus, PlatoonParameters parameters)
        {
            nexus.commander = commander;
            nexus.parameters = parameters;

            //special components need initialization prior to adding them
            var events = AddPltComponent<PlatoonEventsController>(coreGO, nexus);
            nexus.events = events;

            PlatoonCore pltCore = AddPltComponent<PlatoonCore>(coreGO, nexus);
            nexus.core = pltCore;
            // Ownership is taken only from the commander's runtime type.
            pltCore.isPlayerPlatoon = nexus.commander is PlayerCommander;
            pltCore.EarlyInit(pcd.position, pcd.rotation);

            // A slave platoon copies its leader and the leader's parameters, so pcd.leader has to
            // be set whenever the type is Slave.
            if (pcd.pltType == PlatoonConstructionData.ePltType.Slave)
            {
                pltCore.coyLeader = pcd.leader;
                pltCore.coyLeaderParameters = pcd.leader.parameters;
                pltCore.isSlave = true;
            }

            pltCore.disableCapPoints = pcd.disableCapPoints;
            pltCore.taskForce = pcd.taskForce;
            pltCore.stack = pcd.pltStack;
            pltCore.pointsInvested = pcd.pointsInvested;

            PlatoonDrawController draw = AddPltComponent<PlatoonDrawController >(coreGO, nexus);
            nexus.draw = draw;

            var ai = AddPltComponent<PlatoonAIController>(coreGO, nexus);
            nexus.aiController = ai;

            var unitManager = AddPltComponent<PlatoonUnitManager>(coreGO, nexus);
            nexus.unitManager = unitManager;
            // The cap comes from the data when set, else from the parameters, and a set unitCount
            // can only raise it. With a parameter cap of 4, unitCount 6 gives 6 and unitCount 3
            // leaves 4.
            unitManager.maxUnitCount = pcd.maxUnitCount.isSet ? pcd.maxUnitCount.value : pltParams.maxUnitCount;
            if (pcd.unitCount.isSet)
            { unitManager.maxUnitCount = Mathf.Max(pcd.unitCount.value, unitManager.maxUnitCount); } //suppurt scripted events - sometimes units respawn and you want support more units than usual

            var damage = AddPltComponent<PlatoonDamage>(coreGO, nexus);
            nexus.damage = damage;

            var health = AddPltComponent<PlatoonHealth>(coreGO, nexus);
            nexus.health = health;

            var sup = AddPltComponent<PlatoonSuppression>(coreGO, nexus);
            // Suppression receives its maximum state here at creation, not in
            // CustomInitialization.
            sup.Init(pcd.maxSupState);
            nexus.suppression = sup;

            var trench = AddPltComponent<PlatoonTrench>(coreGO, nexus);
            nexus.trench = trench;

            var zoc = AddPltComponent<PlatoonZOC>(coreGO, nexus);
            nexus.zoc = zoc;

            var refit = AddPltComponent<PlatoonRefit>(coreGO, nexus);
            nexus.refit = refit;

            var movement = AddPltComponent<PlatoonSAMovementController>(coreGO, nexus);
            nexus.movement = movement;

            var path = AddPltComponent<PlatoonPathController>(coreGO, nexus);
            nexus.path = path;

            var moveAudio = AddPltComponent<PlatoonMovementAudio>(coreGO, nexus);
            nexus.moveAudio = moveAudio;
        
            var anchor = AddPltComponent<PlatoonAnchors>(coreGO, nexus);
            nexus.anchor = anchor;

            //need to set mobility type BEFORE using any component depending on it
            if (parameters.isHelicopter)
            {
                // Helicopter and land mobility are both stored in the one nexus.mobility field, so
                // the rest of the platoon sees a single mobility reference.
                var mobility = AddPltComponent<PlatoonMobilityHelo>(coreGO, nexus);
                nexus.mobility = mobility;
            }
            else
            {
                var mobility = AddPltComponent<PlatoonMobilityLand>(coreGO, nexus);
                nexus.mobility = mobility;
            }

            var attack = AddPltComponent<PlatoonAttackController>(coreGO, nexus);
            nexus.attack = attack;
            // The data can switch off this platoon's attacks from creation.
            attack.forceDisableAttacks = pcd.forceDisableAttacks;

            var weapons = AddPltComponent<PlatoonWeaponController>(coreGO, nexus);
            nexus.weapons = weapons;

            var weaponQueries = AddPltComponent<PlatoonWeaponQueries>(coreGO, nexus);
            nexus.weaponQueries = weaponQueries;

            var ammo = AddPltComponent<PlatoonAmmo>(coreGO, nexus);
            nexus.ammo = ammo;

            var experience = AddPltComponent<PlatoonExperience>(coreGO, nexus);
            nexus.experience = experience;

            var modifiers = AddPltComponent<PlatoonModifiers>(coreGO, nexus);
            nexus.modifiers = modifiers;

            var status = AddPltComponent<PlatoonStatuses>(coreGO, nexus);
            nexus.status = status;

            // Dismount-only platoons get infantry modes and all others get vehicle modes, stored
            // in one nexus.mode field.
            if (parameters.isOnlyDismounts)
            {
                var mode = AddPltComponent<PlatoonModesInf>(coreGO, nexus);
                nexus.mode = mode;
            }
            else
            {
                var mode = AddPltComponent<PlatoonModesVeh>(coreGO, nexus);
                nexus.mode = mode;
            }

            var fireMode = AddPltComponent<PlatoonFireModes>(coreGO, nexus);
            nexus.fireMode = fireMode;

            var vision = AddPltComponent<PlatoonVision>(coreGO, nexus);
            nexus.vision = vision;

            var debug = AddPltComponent<PlatoonDebug>(coreGO, nexus);
            nexus.debug = debug;

            var gfx = AddPltComponent<PlatoonBuffGFX>(coreGO, nexus);
            nexus.gfx = gfx;

            // GUIDComponent, PresentationElements and LinkedPresentation are not PlatoonBaseClass
            // components, so they are added directly and are never linked by CacheLinks.
            coreGO.AddComponent<GUIDComponent>();

            var log = AddPltComponent<PlatoonLogController>(coreGO, nexus);
            nexus.log = log;

            var pe = coreGO.AddComponent<PresentationElements>();
            // Caching is set to Manual, so these elements are not cached automatically.
            pe.whenToCache = PresentationElements.eCachingMoment.Manual;
            nexus.presentationElements = pe;

            var presentation = coreGO.AddComponent<LinkedPresentation>();
            // Shown before and after the limit and when spotted, but not when hidden.
            presentation.displayAfterLimit = true;
            presentation.displayBeforeLimit = true;
            presentation.displayWhenSpotted = true;
            presentation.displayWhenHidden = false;
            nexus.presentation = presentation;

            var pinModule = AddPltComponent<PlatoonPinningModule>(coreGO, nexus);
            nexus.pinModule = pinModule;

            // Only mechanized platoons get boids, boid damage and squads. The boids object gets
            // direct links to its damage and squad handlers, and nexus.dismounts stays null for
            // every other platoon.
            if (pltParams.isMechanized)
            {
                //add boids. Mech platoon uses dismount boids.
                var mechDismounts = AddPltComponent<PlatoonBoids>(coreGO, nexus);
                nexus.dismounts = mechDismounts;
                var mechDmg = AddPltComponent<PlatoonBoidDamage>(coreGO, nexus);
                mechDismounts.dismDmg = mechDmg;
                var mechDismountSquadHandler = AddPltComponent<PlatoonBoidSquads>(coreGO, nexus);
                mechDismounts.dismSquads = mechDismountSquadHandler;

                var mechModule = AddPltComponent<PlatoonMechModule>(coreGO, nexus);
            }

            // A lead platoon gets a leader module sized by its number of slave platoons and
            // formation settings, a slave gets a slave module, and any other type gets neither.
            if (pcd.pltType == PlatoonConstructionData.ePltType.Lead)
            {
                var coyLeader = AddPltComponent<PlatoonCoyLeaderModule>(coreGO, nexus);
                coyLeader.Init(pcd.position, pcd.rotation, pltParams.slavePlts.Count, pltParams.coyFormationWidth, pltParams.coyFormOffset);
                pltCore.leaderModule = coyLeader;
            }
            else if (pcd.pltType == PlatoonConstructionData.ePltType.Slave)
            {
                AddPltComponent<PlatoonCoySlaveModule>(coreGO, nexus);
            }

            // Supply, HQ, ECM, smoke and carry modules are not kept in the nexus. Supply and carry
            // are found again later through GetComponent.
            if (pltParams.isSupply)
            {
                AddPltComponent<PlatoonSupplyModule>(coreGO, nexus);
            }

            if (pltParams.isHQ)
            {
                AddPltComponent<PlatoonHQVisuals>(coreGO, nexus);
            }

            if (pltParams.unitParameters.CMParams != null)
            {
                AddPltComponent<PlatoonECMModule>(coreGO, nexus);
            }

            if (pltParams.unitParameters.retreatEffect != null)
            {
                AddPltComponent<PlatoonSmokeCoverModule>(coreGO, nexus);
            }

            // The carry module needs both the carrier flag and a carried platoon, because
            // CustomInitialization passes carryPlt to it.
            if (pltParams.isCarrier && pltParams.carryPlt != null)
            {
                AddPltComponent<PlatoonCarryModule>(coreGO, nexus);
            }

            return pltCore;
        }

        /// <summary>
        /// Every platoon component must go through here so it is queued for linking; adding it
        /// directly would leave its sibling fields unset.
        /// </summary>
        protected T AddPltComponent<T>(GameObject coreGO, PlatoonNexus nexus) where T : PlatoonBaseClass
        {
            T component = coreGO.AddComponent<T>();
            componentsToLink.Add(component);
            return component;
        }
      
        protected void CustomInitialization(PlatoonCore pltCore)
        {
            var maxUnitCount = pltCore.unitManager.maxUnitCount;
            // Starting units are capped by the possibly raised maximum. With a maximum of 4,
            // unitCount 3 gives 3 and an unset count gives 4. Pool HP is per-unit HP times
            // starting units, for example 100 × 3 = 300, unless poolHP overrides it.
            var startUnits = pcd.unitCount.isSet ? Mathf.Min(pcd.unitCount.value, maxUnitCount) : maxUnitCount;
            var bufferHP = pltCore.health.maxBufferHP;
            var poolHp = pltCore.health.maxHPPerUnit * startUnits;

            if (pcd.poolHP.isSet) { poolHp = pcd.poolHP.value; }
            if (pcd.bufferHP.isSet) { bufferHP = pcd.bufferHP.value; }

            pltCore.health.Init(poolHp, bufferHP);

            pltCore.ai.Init();

            // Voice nationality comes from the data when set. Otherwise it comes from the
            // platoon's task force, then from the commander's first task force, and finally falls
            // back to American.
            if (pcd.voiceNation.isSet)
            {
                pltCore.voiceNationality = pcd.voiceNation.value;
            }
            else
            {
                if (pltCore.taskForce == null)
                { pltCore.voiceNationality = commander.taskForces.IsNullOrEmpty() ? eVoiceReportNationality.American : commander.taskForces[0].parameters.voiceReportNationality; }
                else
                { pltCore.voiceNationality = pltCore.taskForce.parameters.voiceReportNationality; }
            }

            // A callsign is always generated, even though it is used only when the data sets none
            // and the platoon has no task force.
            commander.defaultCallsignGen.GenerateCallsign(pltCore, out string callsign, out int callsignID);
            
            if (pcd.callsign.isSet)
            { 
                pltCore.callsign = pcd.callsign.value;
            }
            else
            {
                // With a task force, callsign and ID come from the stack, so pcd.pltStack must be
                // set whenever a task force is.
                if (pltCore.taskForce == null)
                { pltCore.callsign = callsign; }
                else
                { pltCore.callsign = pltCore.stack.callsign; }
            }

            if (pcd.callsignID.isSet)
            {
                pltCore.callsignID = pcd.callsignID.value;
            }
            else
            {
                if (pltCore.taskForce == null)
                { pltCore.callsignID = callsignID; }
                else
                { pltCore.callsignID = pltCore.stack.tacNumCounter; }
            }

            // Camo and decals are used as a pair: if either is missing from the data, both come
            // from the commander.
            if (pcd.camoParams != null && pcd.decalParams != null)
            {
                pltCore.camoParams = pcd.camoParams;
                pltCore.decalParams = pcd.decalParams;
            }
            else
            {
                pltCore.camoParams = commander.camoParams;
                pltCore.decalParams = commander.decalParams;
            }

            if (pcd.vehCrewBoidRig != null)
            {
                pltCore.vehCrewBoidRig = pcd.vehCrewBoidRig;
            }
            if (pcd.nbc_vehCrewBoidRig != null)
            {
                pltCore.nbc_vehCrewBoidRig = pcd.nbc_vehCrewBoidRig;
            }

            // These spawn inits run before the commander registers the platoon, and unit spawning
            // follows registration.
            pltCore.modifiers.OnCustomSpawnInit();
            pltCore.mobility.OnCustomSpawnInit();
            pltCore.anchor.OnCustomSpawnInit(pcd.position, pcd.rotation, maxUnitCount);

            pltCore.vision.OnCustomSpawnInit();
            pltCore.movement.OnCustomSpawnInit(pcd.position, pcd.rotation, pcd.isRotationSet);
            pltCore.path.OnCustomSpawnInit();

            commander.Register(pltCore);

            pltCore.unitManager.OnCustomSpawnInit(startUnits, pcd.pltMode);
            pltCore.OnCustomSpawnInit(); //next customs aren't dependant on timer

            // The trench protection level is applied from the data, with true passed as the second
            // argument.
            pltCore.trench.SetProtectionLevel(pcd.trenchState, true);

            // Dismount-only platoons are switched instantly to Special and ignore pcd.pltMode
            // here. The unit manager above still received pltMode.
            if (pcd.pltParams.isOnlyDismounts)
            {
                pltCore.mode.InstantSwitchTo(ePltMode.Special);// NOTE: this seems hacky, but ok, we're setting "specially"
            }
            else
            {
                pltCore.mode.SwitchTo(pcd.pltMode);
            }

            pltCore.fireMode.SwitchTo(pcd.fireMode);
            pltCore.weapons.OnCustomSpawnInit();

            pltCore.ammo.OnCustomSpawnInit();
            // Runs after ammo's spawn init so that a set ammo01 replaces the default load.
            if (pcd.ammo01.isSet)
            { pltCore.ammo.SetAmmoLeft(pcd.ammo01.value); }

            // Veterancy defaults to Green when the data leaves it unset.
            eVeterancy XP = pcd.XPLvl.isSet ? pcd.XPLvl.value : eVeterancy.Green;
            pltCore.experience.OnCustomSpawnInit(XP);

            pltCore.draw.OnCustomSpawnInit();

            //supply
            var cmpSupply = pltCore.GetComponent<PlatoonSupplyModule>();
            if (cmpSupply != null)
            {
                // Without supply points in the data the module starts from a clean init; otherwise
                // it starts with the given points.
                if (!pcd.supplyPoints.isSet)
                { cmpSupply.CleanInit(); }
                else
                { cmpSupply.Init(pcd.supplyPoints.value); }
            }

            //carry
            var cmpCarry = pltCore.GetComponent<PlatoonCarryModule>();
            if (cmpCarry != null)
            {
                cmpCarry.Init(pltParams.carryPlt);
            }

            if (pcd.controlGroup.isSet)
            {
                // The platoon joins the control group through the static
                // ControlGroupUserAction.active.
                ControlGroupUserAction.active.AddPlatoonToGroup(pcd.controlGroup.value, pltCore);
            }
        }

        /// <summary>
        /// Copies every shared reference onto one component, including a reference to itself where
        /// it is one of them. PresentationElements is held in the nexus but not copied.
        /// </summary>
        void CacheLinks(PlatoonBaseClass pltComp, PlatoonNexus nexus)
        {
            //caching big pieces
            pltComp.presentation = nexus.presentation;
            pltComp.parameters = nexus.parameters;

            pltComp.platoon = nexus.core;
            pltComp.commander = nexus.commander;
            pltComp.debug = nexus.debug;
            pltComp.unitManager = nexus.unitManager;
            pltComp.log = nexus.log;
            pltComp.gfx = nexus.gfx;
            pltComp.events = nexus.events;
            pltComp.status = nexus.status;
            pltComp.attack = nexus.attack;
            pltComp.weapons = nexus.weapons;
            pltComp.weaponQueries = nexus.weaponQueries;
            pltComp.vision = nexus.vision;
            pltComp.draw = nexus.draw;
            pltComp.mode = nexus.mode;
            pltComp.fireMode = nexus.fireMode;
            pltComp.ammo = nexus.ammo;
            pltComp.refit = nexus.refit;
            pltComp.ai = nexus.aiController;
            pltComp.anchor = nexus.anchor;
            pltComp.modifiers = nexus.modifiers;
            pltComp.damage = nexus.damage;
            pltComp.health = nexus.health;
            pltComp.suppression = nexus.suppression;
            pltComp.movement = nexus.movement;
            pltComp.moveAudio = nexus.moveAudio;
            pltComp.path = nexus.path;
            pltComp.dismounts = nexus.dismounts;
            pltComp.experience = nexus.experience;
            pltComp.mobility = nexus.mobility;
            pltComp.trench = nexus.trench;
            pltComp.zoc = nexus.zoc;
            pltComp.pinModule = nexus.pinModule;
        }

        /// <summary>
        /// Build-time holder for one platoon's components, filled by AddCoreComponents. Mode and
        /// mobility are typed by their base classes because the concrete class depends on the
        /// parameters.
        /// </summary>
        public class PlatoonNexus
        {
            public LinkedPresentation presentation;
            public PlatoonParameters parameters;
            public PlatoonCore core;
            public Commander commander;
            public PlatoonDebug debug;
            public PlatoonUnitManager unitManager;
            public PlatoonLogController log;
            public PlatoonBuffGFX gfx;
            public PlatoonEventsController events;
            public PlatoonStatuses status;
            public PlatoonAttackController attack;
            public PlatoonWeaponController weapons;
            public PlatoonWeaponQueries weaponQueries;
            public PlatoonVision vision;
            public PlatoonDrawController draw;
            public PlatoonModes mode;
            public PlatoonFireModes fireMode;
            public PlatoonAmmo ammo;
            public PlatoonRefit refit;
            public PlatoonAIController aiController;
            public PlatoonAnchors anchor;
            public PlatoonModifiers modifiers;
            public PlatoonDamage damage;
            public PlatoonHealth health;
            public PlatoonSuppression suppression;
            public PlatoonSAMovementController movement;
            public PlatoonMovementAudio moveAudio;
            public PlatoonPathController path;
            public PlatoonBoids dismounts;
            public PlatoonExperience experience;
            public PlatoonMobility mobility;
            public PlatoonTrench trench;
            public PlatoonZOC zoc;
            public PlatoonPinningModule pinModule;
            public PresentationElements presentationElements;
        }
    }
}
