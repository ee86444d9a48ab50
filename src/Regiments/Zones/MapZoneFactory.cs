/*
 * Builds zone GameObjects by stacking components. MakeBorderlessZone creates the core, lister,
 * shape queries, allegiance and presentation, and MakeBasicZone adds border and minimap visuals.
 * Each Make method then adds the gameplay component, label prefab and materials for its zone type
 * and files the object under a named folder. Commander zones also get an allegiance and side
 * visibility, and composite start zones combine spawn, refit, retreat and, for Blue, supply hub
 * parts. ObjectiveZone and its NodeZone subclass list themselves with the zone manager.
 */
namespace meldefen.Regiments.Zones
{
    using System.Collections.Generic;
    using UnityEngine;

    using meldefen.Mapping.GPPoints;
    using meldefen.Regiments.GameModes;
    using meldefen.Regiments.GUI.WorldGUI;

    /// <summary>
    ///  This script contains functions for the base making of various zone types (e.g. Path, point, rect),
    ///  as well as the paired making of larger scale composite zones, such as a starting location zones.
    /// </summary>    
    public class MapZoneFactory : ZoneFactoryBase {

        /// <summary>
        /// Scene singleton; AddSpawnComponents reads a material from this instance, so a
        /// MapZoneFactory must be in the scene when that runs.
        /// </summary>
        private static SceneSingletonAccessor<MapZoneFactory> ia = new SceneSingletonAccessor<MapZoneFactory>();
        public static MapZoneFactory active { get { return ia.instance; } }

        #region Factory Functions

        /// <summary>
        /// Objective zone with the RectRot shape, side colouring, capture time, label, announcer
        /// and objective border material.
        /// </summary>
        public ObjectiveZone MakeObjectiveZone(string zoneName, Vector3 position, float size = 150f, float capTime = 45f) {
            GameObject folder = LazyInit.FindOrInitObjectByName("_Objective Zones");

            ZoneCore zc = MakeBasicZone("ObjectiveZone " + zoneName, zoneName, position, eZoneShape.RectRot, size, zoneBorderWidth); ;
            GameObject go = zc.gameObject;
            go.transform.parent = folder.transform;

            go.AddComponent<CapturableZoneColorBySide>();

            // ObjectiveZone registers with ZoneManager.active when enabled, and a component added
            // to an active object is enabled at once, so a zone manager must exist before this
            // call.
            var c = go.AddComponent<ObjectiveZone>();
            c.captureTime = capTime;

            // Add Label
            AddLabel<CapturableZoneLabel>(objZoneLabelPrefab, zc).Setup(c);

            // Add Audio
            go.AddComponent<ZoneAnnouncer>();

            // Custom Visuals
            zc.visuals.SetMaterial(objZoneBorderMat);

            return c;
        }

        /// <summary>
        /// Single-ID wrapper around the array overload.
        /// </summary>
        public ZoneCore MakeLabelZone(string zoneName, string locID, Color textColor, Vector3 position, float size = 50f, bool borderless = false) {
            return MakeLabelZone(zoneName, new string[] { locID }, textColor, position, size, borderless);
        }

        public ZoneCore MakeLabelZone(string zoneName, string[] locIDs, Color textColor, Vector3 position, float size, bool borderless = false) {
            var folder = LazyInit.FindOrInitObjectByName("_Label Zones");

            ZoneCore zc;
            // Borderless zones go straight to MakeBorderlessZone with the converted name; bordered
            // ones pass the raw name, which MakeBasicZone converts.
            zc = borderless ? MakeBorderlessZone("LabelZone " + zoneName, zoneName.ToLocID(), position, eZoneShape.Rect, size) : MakeBasicZone("LabelZone " + zoneName, zoneName, position, eZoneShape.Rect, size, zoneBorderWidth);

            zc.gameObject.transform.parent = folder.transform;

            AddLabel(zc, locIDs, textColor);

            return zc;
        }

        public ConditionZone MakeConditionZone(string zoneName, string locID, Color textColor, ConditionDelegate condition, Vector3 position, float size) {
            var folder = LazyInit.FindOrInitObjectByName("_Condition Zones");

            var zc = MakeBasicZone("ConditionZone " + zoneName, zoneName, position, eZoneShape.Rect, size, zoneBorderWidth);

            var go = zc.gameObject;
            go.transform.parent = folder.transform;

            var cond = go.AddComponent<ConditionZone>();
            // The delegate is only stored here; ConditionZone decides when it is evaluated.
            cond.TriggerCondition = condition;

            AddLabel(zc, locID, textColor);

            return cond;
        }

        public EvacZone MakeEvacZone(
            string zoneName,
            MobDefParameters parameters,
            Vector3 position,
            float size = 150f
        ) {
            var folder = LazyInit.FindOrInitObjectByName("_Evac Zones");

            var zc = MakeBasicZone("EvacZone " + zoneName, zoneName, position, eZoneShape.RectRot, size, zoneBorderWidth);
            var go = zc.gameObject;
            go.transform.parent = folder.transform;

            var c = go.AddComponent<EvacZone>();
            // Setup runs immediately, so the zone has its parameters and point pool before
            // anything calls Enable.
            c.Setup(parameters);

            // The colouring component is handed to the label together with the zone.
            var cc = go.AddComponent<EvacZoneColorBySide>();

            // Add Label
            AddLabel<EvacZoneLabel>(evacZoneLabelPrefab, zc).Setup(c, cc);

            return c;
        }

        public DeploymentZone MakeDeploymentOnlyZone(string zoneName, Vector3 position, float deploymentRadius) {
            // Find the component parent
            GameObject folder = LazyInit.FindOrInitObjectByName("_Label Zones");

            // Fixed 100-unit borderless rectangle filed with the label zones; the deployment
            // radius is stored separately and depth checking is turned off.
            var zc = MakeBorderlessZone("DeploymentZone " + zoneName, zoneName.ToLocID(), position, eZoneShape.Rect, 100f);
            var go = zc.gameObject;
            go.transform.parent = folder.transform;

            var c = go.AddComponent<DeploymentZone>();
            c.deploymentRadius = deploymentRadius;
            c.checkDepth = false;

            return c;
        }

        public ZoneCore MakeCompositeStartingZone(eSides side, Vector3 position, float size) {
            var zc = MakeCmdrZone("StartZone", side, position, eZoneShape.Rect, size);

            AddSpawnComponents(zc);
            AddRefitComponents(zc);
            AddRetreatComponents(zc);
            // Only Blue start zones get a supply hub.
            if (side == eSides.Blue) {
                AddSupplyHubComponents(zc);
            }

            // Reapplies the spawn border material once all parts are added.
            zc.visuals.SetMaterial(spawnZoneBorderMat);

            return zc;
        }

        public ZoneCore MakeRefitZone(eSides side, Vector3 position, float size = 200f) {
            var zc = MakeCmdrZone("RefitZone", side, position, eZoneShape.Circular, size);
            AddRefitComponents(zc);

            zc.visuals.SetMaterial(spawnZoneBorderMat);

            return zc;
        }

        public ZoneCore MakeSpawnZone(eSides side, Vector3 position, float size) {
            var zc = MakeCmdrZone("SpawnZone", side, position, eZoneShape.Rect, size);
            AddSpawnComponents(zc);

            zc.visuals.SetMaterial(spawnZoneBorderMat);

            return zc;
        }

        public ZoneCore MakeCmdrZone(string name, eSides side, Vector3 position, eZoneShape zoneShape, float size) {
            // Example: name StartZone and side Blue give StartZone_Blue, a space and a random ID.
            // Any side other than Blue is labelled Red.
            string finalName = $"{name}_" + ((side == eSides.Blue) ? "Blue" : "Red") + " " + WPUtils.GetRandomID();

            // The name-only overload derives the localisation ID from this full name, random ID
            // included.
            var zcd = MakeBasicZone(finalName, position, zoneShape, size, spawnZoneBorderWidth);
            var go = zcd.gameObject;
            AttachUnderSubfolder(zcd, "_Commander Zones");

            // Allegiance and visibility both follow the given side.
            zcd.allegiance.SetAllegiance(side);
            zcd.presentation.sideVisibleTo = side;

            go.AddComponent<ZoneColorBySide>();

            return zcd;
        }

        #endregion
    }

    /// <summary>
    ///  This class serves as the semi-common foundation for any map zone factory but can be used
    ///  independently to make a zone, including the building and connecting of constituent components.
    /// </summary>    
    public abstract class ZoneFactoryBase : SceneBehaviour {
        public Material borderMaterial;
        public Material objZoneBorderMat;
        public Material spawnZoneBorderMat;
        public Material borderMinimapMaterial;

        [Header("Labels")]
        [Space(10)]
        public GameObject objZoneLabelPrefab;
        public GameObject nodeZoneLabelPrefab;
        public GameObject evacZoneLabelPrefab;

        public GameObject textZoneLabelPrefab;
        public GameObject refitZoneLabelPrefab;
        public GameObject spawnZoneLabelPrefab;
        public GameObject exitZoneLabelPrefab;
        public GameObject potentialZoneLabelPrefab;

        [Header("Elements")]
        public GameObject supplyHubZoneLabelPrefab;
        public GameObject economicsZoneLabelPrefab;

        public GameObject vpZoneLabelPrefab;
        public GameObject vpNodeZoneLabelPrefab;
        public GameObject opNodeZoneLabelPrefab;

        /// <summary>
        /// Border line widths: commander zones use the thinner one and other bordered zones use the
        /// wider one.
        /// </summary>
        public const float spawnZoneBorderWidth = 5f;
        public const float zoneBorderWidth = 7f;

        #region Folder Magic

        /// <summary>
        /// Looked up, or created, on every access rather than cached.
        /// </summary>
        protected Transform parentFolder { get { return LazyInit.FindOrInitObjectByName("_Zones").transform; } }

        protected void AttachUnderSubfolder(ZoneCore zone, string subfolderName) {
            var subfolder = LazyInit.FindOrInitObjectByName(subfolderName).transform;

            // Reparents the subfolder only when it is not already under _Zones, then puts the zone
            // inside it.
            if (subfolder.parent != parentFolder) {
                subfolder.SetParent(parentFolder);
            }

            zone.gameObject.transform.SetParent(subfolder);
        }

        #endregion

        #region Labels

        public void AddLabel(ZoneCore zone, string locID, Color textColor) {
            AddLabel(zone, new string[] { locID }, textColor);
        }

        public void AddLabel(ZoneCore zone, string[] locIDs, Color textColor) {
            AddLabel<ZoneLabel>(textZoneLabelPrefab, zone).Setup(zone, locIDs, textColor);
        }

        /// <summary>
        /// Instantiates the prefab as a child of the zone, places it at the zone centre aligned to
        /// map height, and returns the first T on it or its children, or null if there is none.
        /// </summary>
        public T AddLabel<T>(GameObject labelPrefab, ZoneCore zone) where T : ZoneLabelBase {
            var go = Instantiate(labelPrefab, zone.transform);
            go.transform.position = MapHeightQueries.GetAlignedPosition(zone.queries.centerWorld);

            return go.GetComponentInChildren<T>();
        }

        public T AddExtrasLabel<T>(GameObject labelPrefab, ZoneCore zone) where T : ZoneLabelBase {
            var extrasMarker = zone.GetComponentInChildren<ZoneLabelsExtrasAttachMarker>();
            // Uses the extras marker inside the zone as the parent when one exists, otherwise the
            // zone itself.
            Transform parent = extrasMarker == null ? zone.transform : extrasMarker.transform;
            var go = Instantiate(labelPrefab, parent);
            go.transform.position = MapHeightQueries.GetAlignedPosition(zone.queries.centerWorld);

            return go.GetComponentInChildren<T>();
        }

        /// <summary>
        /// Not tied to any zone: the label is parented under _Zones at the aligned position and
        /// shown with the given radius.
        /// </summary>
        public PotentialZoneLabel MakePotentialZoneLabel(Vector3 pos, float radius) {
            var go = Instantiate(potentialZoneLabelPrefab, parentFolder);
            go.transform.position = MapHeightQueries.GetAlignedPosition(pos);
            var label = go.GetComponentInChildren<PotentialZoneLabel>();
            label.Show(radius);
            return label;
        }

        #endregion

        #region Mechanical Adders

        public void AddRetreatComponents(ZoneCore zone) {
            zone.gameObject.AddComponent<RetreatZone>();
        }

        public void AddSpawnComponents(ZoneCore zone) {
            var sz = zone.gameObject.AddComponent<SpawnZone>();
            // The border material comes from the active MapZoneFactory, not from this instance.
            sz.core.visuals.SetMaterial(MapZoneFactory.active.spawnZoneBorderMat);

            // Same label placement as AddLabel, set up with the new spawn component.
            GameObject go = Instantiate(spawnZoneLabelPrefab, zone.transform);
            go.transform.position = MapHeightQueries.GetAlignedPosition(zone.queries.centerWorld);
            go.GetComponent<SpawnZoneLabel>().Setup(sz);
        }

        /// <summary>
        /// Passing addLabel as false adds the refit behaviour without a ground label.
        /// </summary>
        public void AddRefitComponents(ZoneCore zone, bool addLabel = true) {
            zone.gameObject.AddComponent<RefitZone>();

            if (addLabel) {
                GameObject go = Instantiate(refitZoneLabelPrefab, zone.transform);
                go.transform.position = MapHeightQueries.GetAlignedPosition(zone.queries.centerWorld);
                go.GetComponent<RefitGroundZoneLabel>().Setup(zone);
            }
        }

        public void AddSupplyHubComponents(ZoneCore zone) {
            SupplyHubZone sh = zone.gameObject.AddComponent<SupplyHubZone>();

            var go = Instantiate(supplyHubZoneLabelPrefab, zone.transform);
            go.transform.position = MapHeightQueries.GetAlignedPosition(zone.queries.centerWorld);
            go.GetComponent<SupplyHubZoneLabel>().Setup(sh);
        }

        #endregion

        #region Base Factory Functions

        /// <summary>
        /// Uses the name itself as the localisation ID.
        /// </summary>
        public virtual ZoneCore MakeBasicZone(string name, Vector3 position, eZoneShape zoneShape, float size, float lineWidth) {
            return MakeBasicZone(name, name.ToLocID(), position, zoneShape, size, lineWidth);
        }

        /// <summary>
        /// Converts a plain string ID and passes it to the L10NLocID overload.
        /// </summary>
        public virtual ZoneCore MakeBasicZone(string name, string locID, Vector3 position, eZoneShape zoneShape, float size, float lineWidth) {
            return MakeBasicZone(name, locID.ToLocID(), position, zoneShape, size, lineWidth);
        }

        /// <summary>
        /// Builds the borderless zone, then adds world and minimap border visuals. lineWidth is set
        /// before each Init, and MoveTo runs again once the visuals exist.
        /// </summary>
        public virtual ZoneCore MakeBasicZone(string name, L10NLocID locIDs, Vector3 position, eZoneShape zoneShape, float size, float lineWidth) {

            var zc = MakeBorderlessZone(name, locIDs, position, zoneShape, size);
            GameObject go = zc.gameObject;

            var v = go.AddComponent<ZoneVisuals>();
            v.lineWidth = lineWidth;
            v.Init();

            var mmv = go.AddComponent<ZoneMinimapVisuals>();
            mmv.lineWidth = lineWidth;
            mmv.Init();

            zc.MoveTo(position);

            return zc;
        }

        public virtual ZoneCore MakeBorderlessZone(string name, L10NLocID locIDs, Vector3 position, eZoneShape zoneShape, float size) {
            var zoneGO = new GameObject(name);

            var zc = zoneGO.AddComponent<ZoneCore>();
            // Keeps only the items array of the ID.
            zc.locIDs = locIDs.items;

            zoneGO.AddComponent<ZonePlatoonLister>();
            // Shape and size go to the queries component, whose centre the label methods later use
            // for placement.
            zoneGO.AddComponent<ZoneQueries>().SetShape(zoneShape, size);
            zoneGO.AddComponent<ZoneGizmos>().message = zoneGO.name;
            zoneGO.AddComponent<ZoneAllegiance>();
            // Presentation elements are cached at the ScenePostSetup moment rather than
            // immediately.
            zoneGO.AddComponent<PresentationElements>().whenToCache = PresentationElements.eCachingMoment.ScenePostSetup;
            zoneGO.AddComponent<ZonePresentation>().zone = zc;

            zc.MoveTo(position);

            return zc;
        }

        #endregion

    }

    public class NodeZone : ObjectiveZone {
        public int depth = -1;
        public bool isCapturableByRed;
        public bool isCapturableByBlue;
        public bool ignoresConnectionForAllegiance;

        /// <summary>
        /// Any side other than Blue is answered by the Red flag.
        /// </summary>
        public override bool IsCapturableBy(eSides side) {
            if (side == eSides.Blue)
                return isCapturableByBlue;

            return isCapturableByRed;
        }

        protected override void UpdateUnitCounts() {
            base.UpdateUnitCounts();

            // After the base count, a side that cannot capture has its unit value forced to zero,
            // so its presence adds nothing.
            if (!isCapturableByBlue) { blueUnitValue = 0f; }
            if (!isCapturableByRed) { redUnitValue = 0f; }
        }

        /// <summary>
        /// Draws text directly on capzone objects without the need for prefabs
        /// </summary>
        protected override void OnDrawGizmos() {
            // Editor debug text for both capture flags and the node depth.
            GizmoText.DrawText(
                $"Is Red Cappable: {isCapturableByRed.ToString()}",
                core.position,
                Color.green,
                12,
                250f);
            GizmoText.DrawText(
                $"Is Blue Cappable: {isCapturableByBlue.ToString()}",
                core.position,
                Color.green,
                12,
                230f);
            GizmoText.DrawText(
                $"Node Depth: {depth.ToString()}",
                core.position,
                Color.green,
                12,
                200f);
        }
    }

    public class ObjectiveZone : CapturableZone {
        /// <summary>
        /// NodeZone inherits this, so node zones are listed in objZones too.
        /// </summary>
        protected override void RegisterWithManager() {
            ZoneManager.active.objZones.Add(this);
        }

        protected override void UnregisterWithManager() {
            ZoneManager.active.objZones.Remove(this);
        }
    }
}
