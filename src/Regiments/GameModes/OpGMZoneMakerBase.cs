/*
 * Reads the configuration components attached to one map point into a ZoneData record, then builds
 * a scene zone from that record. DetermineParameters starts from defaults, copies whatever
 * optional components are present, and lets membership in the spawn lists override side and size.
 * Each protected builder then creates a zone through MapZoneFactory.active, parents it under one
 * shared "_Objective Zones" object and attaches a NodeZone plus optional parts. VP, OP and
 * garrison parts are handed to the subclass through the abstract methods, and ownership is forced
 * only after everything else is attached. allowBorderDeployment and zoneCapTime are read by every
 * builder, so set them before building.
 */
using meldefen.Localization;
using meldefen.Mapping.GPPoints;
using meldefen.Regiments.AI;
using meldefen.Regiments.GUI.WorldGUI;
using meldefen.Regiments.Zones;
using System;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    #region ZoneData

       
    public abstract class OpGMZoneMakerBase
    {
        /// <summary>
        /// Plain record that DetermineParameters fills and the builders consume. Each data
        /// reference is null when the point lacks the matching component.
        /// </summary>
        public class ZoneData
        {
            public L10NLocID locIDs;
            public eSides side;
            public bool isSpawnZone;
            public float size;

            public PhaseVPZoneData vpData;
            public EconomicsZoneData ezData;
            public PhaseOPZoneData opData;
            public GarrisonComponent[] garrComps;

            public string exitLocID;

            /// <summary>
            /// -1 means no deployment zone. The builders test for exactly -1, so a radius of 0
            /// still produces a DeploymentZone.
            /// </summary>
            public float deployRadius = -1;
            /// <summary>
            /// Stays -1 when the point has no ExitZoneComponent.
            /// </summary>
            public int exitStage = -1;

            public bool ignoresConnections;
            public bool treatAsUncappable;
            public eZoneReach enyReach;
            public eZoneReach allyReach;
        }
        #endregion



        protected OpPA mpa;
        public bool allowBorderDeployment;
        public float zoneCapTime;

        #region AbstractDefinition

        protected abstract void AddVPZoneElement(ZoneCore zone, PhaseVPZoneData vpData);
        protected abstract void AddOPZoneElement(ZoneCore zone, PhaseOPZoneData opData);
        protected abstract void AddGarrisonElements(ZoneCore zone, GarrisonComponent garrComp);
        #endregion


        #region static

        /// <summary>
        /// index must be valid for mpa.nodeArray.nodes. When the point has no ZoneNameComponent,
        /// the name comes from GameModeZoneManagerBase.objZoneLocIDs_NPA at the same index, so that
        /// array must line up with the node array. The side is resolved in order: allegiance
        /// component, then blue spawn list, then red spawn list. A point in both spawn lists
        /// therefore ends up Red.
        /// </summary>
        public static void DetermineParameters(OpPA mpa, int index, out ZoneData zoneData)
        {
            NodeMapPoint point = mpa.nodeArray.nodes[index];
            zoneData = new ZoneData();

            // Get allegiance start value
            InitialAllegianceComponent iac = point.GetComponent<InitialAllegianceComponent>();
            // Points with no InitialAllegianceComponent start as White.
            zoneData.side = iac == null ? eSides.White : iac.side;

            // Get zone name, determine if the name ID comes ffrom the component or the cash array
            ZoneNameComponent zn = point.GetComponent<ZoneNameComponent>();
            zoneData.locIDs = zn == null ? GameModeZoneManagerBase.objZoneLocIDs_NPA[index].ToLocID() : zn.zoneLocIDs.ToLocID();
            
            ReachComponent rc = point.GetComponent< ReachComponent>();
            // A missing ReachComponent leaves both reaches Undefined rather than a default reach.
            if (rc != null) { zoneData.allyReach = rc.allyReach; zoneData.enyReach = rc.enyReach; } else { zoneData.allyReach = eZoneReach.Undefined; zoneData.enyReach = eZoneReach.Undefined; }
            // Get additional zone components if they exist
            PhaseVPComponent vpc = point.GetComponent<PhaseVPComponent>();
            zoneData.vpData = vpc == null ? null : vpc.vpData;
            PhaseOPComponent opc = point.GetComponent<PhaseOPComponent>();
            zoneData.opData = opc == null ? null : opc.opData;
            GarrisonComponent[] gc = point.GetComponents<GarrisonComponent>();
            // May be an empty array. The builders skip garrison setup through IsNullOrEmpty.
            zoneData.garrComps = gc;
            EconomicsComponent ec = point.GetComponent<EconomicsComponent>();
            zoneData.ezData = ec == null ? null : ec.ezd;
            DeploymentZoneComponent dzComponent = point.GetComponent<DeploymentZoneComponent>();
            zoneData.deployRadius = dzComponent == null ? -1 : dzComponent.radius;
            ExitZoneComponent zoneComponent = point.GetComponent<ExitZoneComponent>();
            zoneData.exitStage = zoneComponent == null ? -1 : zoneComponent.exitToStage;

			zoneData.exitLocID = zoneComponent == null ? "" : zoneComponent.exitLocID;

			// is it a spawn zone?
			zoneData.isSpawnZone = false;

            zoneData.ignoresConnections = point.ignoresConnectionForAllegiance;
            zoneData.treatAsUncappable = point.treatAsUncappable;
            // Ordinary zones get size 200, and either spawn branch below raises it to 225.
            zoneData.size = 200f;
            // Determine the final zone allegiance if it is a spawn zone. 
            if (mpa.blueSpawns.Contains(point))
            {
                zoneData.side = eSides.Blue;
                zoneData.isSpawnZone = true;

                zoneData.size = 225;
            }
            // Runs after the blue check without an else, so it overrides Blue when the point is in
            // both lists.
            if (mpa.redSpawns.Contains(point)) {
                zoneData.side = eSides.Red;
                zoneData.isSpawnZone = true;

                zoneData.size = 225;
            }

            // A spawn point that also carries a PhaseVPComponent aborts construction, so a spawn
            // zone never receives VP data.
            if(zoneData.isSpawnZone && zoneData.vpData != null) { throw new UnityException("Node zones that are both Victory locations and spawn zones are not supported"); }

        }
        #endregion

        #region Zone Construction

        /// <summary>
        /// Builds an ordinary capturable node zone. It copies the reach values from zData, unlike
        /// MakeSpawnZone, and it is the only builder that adds economics parts.
        /// </summary>
        protected virtual NodeZone MakeNodeZone(ZoneData zData, Vector3 position)
        {
            // Check for a '_ObjectiveZones' empty GameObject or make a new one.
            GameObject zonesTabGO = LazyInit.FindOrInitObjectByName("_Objective Zones");

            // Make the zone and get it's GameObject.
            ZoneCore zone = MapZoneFactory.active.MakeBasicZone("NodeZone " + zData.locIDs.GetPrintoutString(), zData.locIDs, position, eZoneShape.RectRot, zData.size, 4f);
            // Set the zone transform's parent.
            GameObject go = zone.gameObject;
            // All zone builders share this parent object, which is found or created lazily on each
            // call.
            go.transform.parent = zonesTabGO.transform;

            // Get event dispatchers and register them.
            go.AddComponent<CapturableZoneColorBySide>();
            // Add the map zone  component.
            NodeZone nz = go.AddComponent<NodeZone>();
            nz.ignoresConnectionForAllegiance = zData.ignoresConnections;
            nz.isTreatedAsAIUncappable = zData.treatAsUncappable;

            // Uses the value zoneCapTime holds at build time. Changing the field afterwards does
            // not update zones already built.
            nz.captureTime = zoneCapTime;

            zone.allyReach = zData.allyReach;
            zone.enyReach = zData.enyReach;
            // Add deployment zone component if required.
            if (zData.deployRadius != -1)
            {
                DeploymentZone dz = go.AddComponent<DeploymentZone>();
                dz.deploymentRadius = zData.deployRadius;
                // Depth checking is the inverse of allowBorderDeployment, so allowing border
                // deployment turns the check off.
                dz.checkDepth = !allowBorderDeployment;
            }

            // Add the assign the zone label.
            NodeZoneLabel label = MapZoneFactory.active.AddLabel<NodeZoneLabel>(MapZoneFactory.active.nodeZoneLabelPrefab, zone);
            // The label is set up with the NodeZone, so the NodeZone must be added before this
            // point.
            label.Setup(nz);
            
            // Add all the apropriate zone components for VP, OP, and Supplies.
            if (zData.vpData != null) { AddVPZoneElement(zone, zData.vpData); }
            if (zData.opData != null) { AddOPZoneElement(zone, zData.opData); }
            // Economics data adds both the EconomicsZone component and an extras label bound to
            // it.
            if (zData.ezData != null) 
            { 
                EconomicsZone ecZone = go.AddComponent<EconomicsZone>();
                ecZone.ezd = zData.ezData;

                EconomicsZoneLabel ecLabel = MapZoneFactory.active.AddExtrasLabel<EconomicsZoneLabel>(MapZoneFactory.active.economicsZoneLabelPrefab, zone);
                ecLabel.Setup(ecZone);
            }

            // Add any garrison or patrols
            if (!zData.garrComps.IsNullOrEmpty()) { zData.garrComps.ForEach(gc => AddGarrisonElements(zone, gc)); }

            // Set the zone visuals
            go.AddComponent<ZoneAnnouncer>();
            // The border material is set before ownership is forced below.
            zone.visuals.SetMaterial(MapZoneFactory.active.objZoneBorderMat);
            // Set the zone side
            nz.ForceSetOwnership(zData.side);

            // Ownership is forced last, after every component that might react to the side change
            // is attached.
            return nz;
        }

        /// <summary>
        /// Builds a spawn zone. It ignores the reach values and exit data in zData and adds
        /// retreat, refit and spawn components that the other builders do not.
        /// </summary>
        protected virtual NodeZone MakeSpawnZone(ZoneData zData, Vector3 position)
        {
            // Check for a '_ObjectiveZones' empty GameObject or make a new one.
            GameObject tab = LazyInit.FindOrInitObjectByName("_Objective Zones");
            // Make the zone and get it's GameObject.
            ZoneCore zone = MapZoneFactory.active.MakeBasicZone("NodeZone_Spawn " + zData.locIDs.GetPrintoutString(), zData.locIDs, position, eZoneShape.RectRot, zData.size, 4f);
            
            GameObject go = zone.gameObject; go.transform.parent = tab.transform;

            // Get event dispatchers.

            go.AddComponent<CapturableZoneColorBySide>();

            // Reach here is fixed by side rather than taken from zData. Red gets Far for allies
            // and Natural for enemies, and every other side gets the reverse.
            zone.allyReach = zData.side == eSides.Red ? eZoneReach.Far : eZoneReach.Natural;
            zone.enyReach = zData.side == eSides.Red ? eZoneReach.Natural : eZoneReach.Far;

            // Get interaction zone component.
            NodeZone nz = go.AddComponent<NodeZone>();
            nz.ignoresConnectionForAllegiance = zData.ignoresConnections;
            nz.isTreatedAsAIUncappable = zData.treatAsUncappable;
            nz.captureTime = zoneCapTime;

            // Add all the apropriate zone components for spawn zones
            if (zData.deployRadius != -1)
            {
                DeploymentZone dz = go.AddComponent<DeploymentZone>();
                dz.deploymentRadius = zData.deployRadius;
                dz.checkDepth = !allowBorderDeployment;
            }

            MapZoneFactory.active.AddRetreatComponents(zone);

            // The second argument is true only for Blue spawns.
            MapZoneFactory.active.AddRefitComponents(zone, zData.side == eSides.Blue);

            MapZoneFactory.active.AddSpawnComponents(zone);
            // Relies on AddSpawnComponents having placed a SpawnZone on this same GameObject,
            // since the result is used without a null check.
            SpawnZone spawnZone = go.GetComponent<SpawnZone>();
            // Restricts spawning in this zone to the side that owns it.
            spawnZone.isExclusiveForSide = true; spawnZone.exclusiveSide = zData.side;

            // Set the zone visuals

            go.AddComponent<ZoneAnnouncer>();
            // Red spawn zones hide their border lines on both visuals, and every other spawn zone
            // gets the standard border material.
            if (zData.side == eSides.Red && zData.isSpawnZone) { zone.visuals.HideLines(); zone.mmVisuals.HideLines(); }
            else { zone.visuals.SetMaterial(MapZoneFactory.active.objZoneBorderMat); }

            // Add any garrison or patrols
            if (!zData.garrComps.IsNullOrEmpty()) { zData.garrComps.ForEach(gc => AddGarrisonElements(zone, gc)); }

            // Set the zone side
            nz.ForceSetOwnership(zData.side);

            return nz;
        }

        /// <summary>
        /// Builds an exit zone. Its name comes from exitLocID rather than locIDs, and it adds VP
        /// and garrison parts but no OP or economics parts. It does not assign reach values.
        /// </summary>
        protected virtual NodeZone MakeExitNodeZone(ZoneData zData, Vector3 position)
        {
            // Check for a '_ObjectiveZones' empty GameObject or make a new one.
            GameObject zonesTabGO = LazyInit.FindOrInitObjectByName("_Objective Zones");

            // This resolved string serves as both the GameObject name suffix and the zone's
            // display name.
            string name = LocalizationManager.GetString(zData.exitLocID);

            // Make the zone and get it's GameObject.
            ZoneCore zone = MapZoneFactory.active.MakeBasicZone("NodeZone_Exit " + name, name, position, eZoneShape.RectRot, zData.size, 4f);

            // Set the zone transform's parent.
            GameObject go = zone.gameObject; go.transform.parent = zonesTabGO.transform;

            // Get event dispatchers and register them.
            go.AddComponent<CapturableZoneColorBySide>();

            NodeZone nz = go.AddComponent<NodeZone>();
            nz.isTreatedAsAIUncappable = zData.treatAsUncappable;
            nz.ignoresConnectionForAllegiance = zData.ignoresConnections;
            nz.captureTime = zoneCapTime;

            // Add deployment zone component if required.
            if (zData.deployRadius != -1)
            {
                DeploymentZone dz = go.AddComponent<DeploymentZone>();
                dz.deploymentRadius = zData.deployRadius;
                dz.checkDepth = !allowBorderDeployment;
            }

            // Add exit zone component
            ExitZone ez = go.AddComponent<ExitZone>();
            // Copies the target stage, which DetermineParameters set to -1 when no
            // ExitZoneComponent was present.
            ez.exitToStage = zData.exitStage;

            // The label receives both the ExitZone and the raw loc ID.
            MapZoneFactory.active.AddLabel<ExitZoneLabel>(MapZoneFactory.active.exitZoneLabelPrefab, zone).Setup(ez, zData.exitLocID);

            // Add the apropriate elements
            if (zData.vpData != null) { AddVPZoneElement(zone, zData.vpData); }

            // Add any garrison or patrols
            if (!zData.garrComps.IsNullOrEmpty()) { zData.garrComps.ForEach(gc => AddGarrisonElements(zone, gc)); }

            // Set the zone visuals
            go.AddComponent<ZoneAnnouncer>();
            zone.visuals.SetMaterial(MapZoneFactory.active.objZoneBorderMat);
            // Set the zone side
            nz.ForceSetOwnership(zData.side);

            return nz;
        }

        /// <summary>
        /// Needs WarfareGameMode.active and a link prefab that already contains ZoneLinkVisuals,
        /// because the GetComponent result is used directly. The controller and the visuals are
        /// both initialised with the same zone order.
        /// </summary>
        protected virtual ZoneLinkController MakeZoneLink(NodeZone zoneA, NodeZone zoneB, Transform linkParent)
        {
            GameObject zoneLinkVisual = GameObject.Instantiate(WarfareGameMode.active.parameters.linkVisualsPrefab, linkParent);
            ZoneLinkController zoneLink = zoneLinkVisual.AddComponent<ZoneLinkController>();
            zoneLink.Init(zoneA, zoneB);
            ZoneLinkVisuals zoneLinkDisplay = zoneLinkVisual.GetComponent<ZoneLinkVisuals>();
            zoneLinkDisplay.Init(zoneA, zoneB);

            return zoneLink;
        }
        #endregion
    }
}
