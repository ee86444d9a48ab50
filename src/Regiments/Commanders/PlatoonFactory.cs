/*
 * Creates platoons and companies for one commander. A spawn request becomes
 * PlatoonConstructionData. Companies get a lead platoon plus slaves from CompanyConstructor, while
 * single platoons are built directly. Every core platoon goes through SpawnPlatoonCore, which
 * names it with a running counter, builds it with PlatoonConstructor, attaches labels, signatures
 * and the minimap icon, and then raises OnFullSpawned. If the data carries a platoon stack, that
 * stack is told which platoons are now active.
 */
using UnityEngine;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;
using meldefen.Regiments.GUI.WorldGUI;
using meldefen.Regiments.Commanders;
using Sirenix.OdinInspector;

namespace meldefen.Regiments.Commanders {
    public class PlatoonFactory : CommanderInfrastructureBase {
        /// <summary>
        /// Running count of platoons built by this factory, used in object names; it only grows.
        /// </summary>
        protected int platoonCounter = 0;

        [Header("Main")]
        public GameObject guiLabelPrefab;
        public GameObject leadLabelPrefab;
        public GameObject slaveLabelPrefab;
        [Header("Elements")]
        public GameObject supplyLabelPrefab;
        public GameObject pltMinimapIconPrefab;
        public GameObject pltArtySignaturePrefab;
        public GameObject pltArtySignaturePrefab_Small;

        public GameObject pltHQBlip;
        public GameObject pltHQLineBlip;

        public GameObject pltDebug;


        public virtual PlatoonCore SpawnPlatoon(PlatoonParameters platoonParameters, Vector3 position) {
            // The position is aligned to the map surface before the construction data is made.
            position = GetSpawnPositionAt(position);

            PlatoonConstructionData pcd = new PlatoonConstructionData(platoonParameters, position);

            return SpawnPlatoon(pcd);
        }

        public virtual PlatoonCore SpawnPlatoon(PlatoonConstructionData pcd) {
            
            if (pcd.pltParams.isCompany) {
                return SpawnCompany(pcd);
            }

            var pc = SpawnPlatoonCore(pcd);
            // The stack is used as a PlatoonStack here and as a CompanyStack for companies.
            if (pcd.pltStack != null) {
                (pcd.pltStack as PlatoonStack).SetActivePlatoon(pc);
            }

            return pc;
        }


        protected PlatoonCore SpawnCompany(PlatoonConstructionData pcd) {

            // limitation
            int[] unitCounts = null;
            // The first platoon of a company is built as the lead.
            pcd.pltType = PlatoonConstructionData.ePltType.Lead;
            // When a unit count was given, it is split across the company. The lead takes the
            // first entry and gets its maximum from the parameters, and the whole array goes to
            // CompanyConstructor for the rest.
            if (pcd.unitCount.isSet) {
                unitCounts = CompanyConstructor.ResolveCoyUnitCounts(pcd);

                pcd.maxUnitCount.value = pcd.pltParams.maxUnitCount;
                pcd.unitCount.value = unitCounts[0];
            }

            // The lead is named with the _PltLdr postfix instead of _Plt.
            var lead = SpawnPlatoonCore(pcd, "_PltLdr");

            // construction
            var companyConstructor = new CompanyConstructor(commander, lead, pcd, unitCounts);
            var slaves = companyConstructor.Construct(pcd);

            // BEF
            if (pcd.pltStack != null) {
                (pcd.pltStack as CompanyStack).SetActivePlatoons(lead, slaves);
            }

            return lead;
        }


        public PlatoonCore SpawnPlatoonCore(PlatoonConstructionData pcd, string postfix = "_Plt") {
            // An explicit unit count of zero or less throws; an unset count passes through.
            if (pcd.unitCount.isSet && pcd.unitCount.value <= 0) {
                throw new UnityException(string.Format("Trying to construct platoon {0} with invalid unit count {1}", pcd.pltParams, pcd.unitCount.value));
            }

            // The counter rises before naming, so the first platoon is numbered 1: a commander
            // object "Player" with display name "Rifles" gives "Player_Rifles_1_Plt".
            platoonCounter++;

            // platoon construction class
            var platoonConstructor = new PlatoonConstructor(this.commander, pcd);
            // create platoon objects

            var servName = commander.name + "_" + pcd.pltParams.displayName + "_" + platoonCounter + postfix;

            var pc = platoonConstructor.Construct(servName);

            // Sub-objects are attached before OnFullSpawned, so handlers of that event find labels
            // and icons in place.
            MakeSubObjects(pc, pcd);

            pc.events.OnFullSpawned();

            return pc;
        }


        public static Vector3 GetSpawnPositionAt(Vector3 pos) {
            if (MapInfo.IsPointOnMap(pos)) {
                new UnityException("Platoon position is out of map bounds");
            }

            return MapHeightQueries.GetAlignedPosition(pos);
        }

        /// <summary>
        /// Attaches presentation objects and registers them with PresentationElements.Parse. Each
        /// platoon gets a label chosen by platoon type and a minimap icon. Artillery not on the
        /// active player's side also gets a signature, large for heavy and small otherwise. The
        /// player's supply platoons also get a pooled supply label. Names reuse platoonCounter,
        /// which still holds this platoon's number.
        /// </summary>
        protected virtual void MakeSubObjects(PlatoonCore platoon, PlatoonConstructionData pcd) {

            // get presentation elements link
            var presElems = platoon.GetComponent<PresentationElements>();

            // create GUI elements for each ordinary platoon
            GameObject guiLabel = null;
            switch (pcd.pltType) {
                case PlatoonConstructionData.ePltType.Standard:
                    guiLabel = WPUtils.Instantiate(guiLabelPrefab, platoon.transform, false);
                    break;
                case PlatoonConstructionData.ePltType.Lead:
                    guiLabel = WPUtils.Instantiate(leadLabelPrefab, platoon.transform, false);
                    break;
                case PlatoonConstructionData.ePltType.Slave:
                    guiLabel = WPUtils.Instantiate(slaveLabelPrefab, platoon.transform, false);
                    break;
            }

            guiLabel.transform.position = pcd.position;
            guiLabel.name = pcd.pltParams.name + "_" + platoonCounter + "_PltLabel";
            var plbl = guiLabel.GetComponent<PltLabel>();
            platoon.pltLabel = plbl;
            
            presElems.Parse(guiLabel);


            // artillery signature
            if (platoon.parameters.isArtillery && platoon.side != GameQueries.activePlayer.side) {
                // spawn signature
                var prefab = platoon.parameters.isHeavyArtillery ? this.pltArtySignaturePrefab : pltArtySignaturePrefab_Small;
                var artySignature = WPUtils.Instantiate(prefab, platoon.transform, false);
                artySignature.transform.position = pcd.position;
                artySignature.name = pcd.pltParams.name + "_" + platoonCounter + "_ArtySignature";
            }

            // create blips and icons

            // Supply label
            if (platoon.commander is PlayerCommander && platoon.parameters.isSupply) {
                // Supply labels come from PoolsManager, while the other elements use
                // WPUtils.Instantiate.
                var supplyLabel = PoolsManager.Instantiate(supplyLabelPrefab, platoon.transform, true);
                supplyLabel.transform.position = pcd.position;
                supplyLabel.name = pcd.pltParams.name + "_" + platoonCounter + "_SupplyLabel";
                presElems.Parse(supplyLabel);
            }

            var minimapIcon = WPUtils.Instantiate(pltMinimapIconPrefab, platoon.transform, false);
            minimapIcon.transform.SetPositionAndRotation(pcd.position, Quaternion.identity);
            minimapIcon.name = pcd.pltParams.name + "_" + platoonCounter + "_MinimapCircle";
            presElems.Parse(minimapIcon);
        }
    }
}
