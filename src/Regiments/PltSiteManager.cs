/*
 * Keeps the list of planned platoon sites and charges or refunds the active player's engPoints as
 * records are added or removed. After scene setup it waits for the input state to return to
 * Normal, then spawns a platoon for every record through the Blue side's ServiceAI commander and
 * links it to that record. When a linked platoon is removed in the Destroyed state, its record is
 * dropped on a random roll. Prices and platoon articles come from the build list taken from the
 * game setup, and the nested PltSiteRecord treats two records as equal when type, position and
 * rotation match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.UserActions;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments
{
    public class PltSiteManager : SceneBehaviour
    {
        /// <summary>
        /// Compared against UnityEngine.Random.value: a roll of 0.5 or less drops the site, so
        /// about half of wiped sites are lost.
        /// </summary>
        public const float chanceToLoseSiteOnWipe = 0.5f;
        /// <summary>
        /// Horizontal radius used when looking up new sites around the cursor for the deletion
        /// markers.
        /// </summary>
        public const float proximityRadius = 30;
        public static PltSiteManager active => ia.instance;

        [NonSerialized]
        public BuildPltSiteUserAction activeUA;

        public List<PltSiteRecord> pltSiteRecords;

        public BuildListParameters buildList { get; protected set; }

        protected override void Awake()
        {
            base.Awake();

            this.pltSiteRecords = new List<PltSiteRecord>();
        }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();

            InputStateController.active.StateChanged += InputStateChangedHandler;

            PlatoonEvents.PlatoonRemoved += PlatoonRemovedHandler;

            // Every price and article lookup on the instance reads this list, so they depend on
            // OnSceneSetUp having run.
            this.buildList = GameController.active.gmSetup.playerBuildList;
        }

        protected void OnDisable()
        {
            // The input controller may already be destroyed when this component is disabled, so it
            // is checked before unsubscribing.
            if (NullChecks.isNotNull(InputStateController.active))
                InputStateController.active.StateChanged -= InputStateChangedHandler;

            PlatoonEvents.PlatoonRemoved -= PlatoonRemovedHandler;
        }

        protected void InputStateChangedHandler(InputStateController.eInputState newState)
        {
            if (newState == InputStateController.eInputState.Normal)
            {
                ResolveBuildSites();

                // Unsubscribing here means sites are spawned only on the first switch to Normal
                // after setup.
                InputStateController.active.StateChanged -= InputStateChangedHandler;
            }
        }

        private void PlatoonRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            // Matches by platoon reference and takes the first matching record only.
            var record = pltSiteRecords
                .Find(r => r.linkedPlt == plt);

            // Removal for any other end-of-life state keeps the record.
            if(record != null && pded.eolState == ePltEOLState.Destroyed)
            {
                var roll = UnityEngine.Random.value;
                if(roll <= chanceToLoseSiteOnWipe)
                {
                    pltSiteRecords.Remove(record);
                }
            }
        }

        /// <summary>
        /// With adjustEPs false the record is added without charging the player.
        /// </summary>
        public void Add(PltSiteRecord record, bool adjustEPs = true)
        {
            this.pltSiteRecords.ExclAdd(record);

            if(adjustEPs)
                GameQueries.activePlayer.engPoints.RemoveEPs(GetPrice(record.type));
        }

        /// <summary>
        /// With adjustEPs true the full price of the record's type is given back.
        /// </summary>
        public void Remove(PltSiteRecord record, bool adjustEPs = true)
        {
            this.pltSiteRecords.ExplRemove(record);

            if (adjustEPs)
                GameQueries.activePlayer.engPoints.AddEPs(GetPrice(record.type));
        }

        /// <summary>
        /// Only sites with a linked platoon are counted, but every record is cleared. For example,
        /// two linked sites priced 10 each plus one unlinked site refund 20 and leave the list
        /// empty.
        /// </summary>
        public int Refund()
        {
            int epsRefunded = 0;
            foreach (var site in pltSiteRecords)
            {
                if (NullChecks.isNull(site.linkedPlt))
                    continue;

                epsRefunded += GetPrice(site.type);
            }
            pltSiteRecords.Clear();

            GameQueries.activePlayer.engPoints.AddEPs(epsRefunded);

            return epsRefunded;
        }

        /// <summary>
        /// Removes all new
        /// </summary>
        public void Revert()
        {
            // Each pass finds the first new record and removes it through Remove, which also
            // refunds its price, until no new record is left.
            while (pltSiteRecords.Exists(s => s.isNew))
            {
                Remove(pltSiteRecords.First(s => s.isNew));
            }
        }

        public List<PltSiteRecord> GetSitesAt(Vector3 pos, float radius, bool onlyNew)
        {
            // Uses horizontal distance, and sites exactly at radius are included.
            var wSites = pltSiteRecords
                .Where(s => pos.XZDistTo(s.position) <= radius);

            return onlyNew
                ? wSites.Where(s => s.isNew).ToList()
                : wSites.ToList();
        }

        #region Resolve sites

        protected void ResolveBuildSites()
        {
            for (int i = 0; i < pltSiteRecords.Count; i++)
            {
                var record = pltSiteRecords[i];

                // Every record gets a newly spawned platoon built from its type, position and
                // rotation.
                var plt = CommandersManager.active.GetCommanderAtSlot(eSides.Blue, eCommanderSlots.ServiceAI).platoonFactory.SpawnPlatoon(GetPCD(buildList, record.type, record.position, record.rotation));
                
                record.linkedPlt = plt;
            }
        }

        public PlatoonConstructionData GetPCD(BuildListParameters buildList, BuildPltSiteUserAction.eBuiltPltType type, Vector3 pos, Quaternion rot)
        {
            PlatoonConstructionData pcd = null;
            switch (type)
            {
                case BuildPltSiteUserAction.eBuiltPltType.ListeningPost:
                    pcd = new PlatoonConstructionData(buildList.listeningPostArticle.platoonParameters, pos, rot);
                    // Listening posts start in HoldFire; the other types keep the default fire
                    // mode.
                    pcd.fireMode = eFireMode.HoldFire;
                    pcd.ApplyArticle(buildList.listeningPostArticle);
                    break;
                case BuildPltSiteUserAction.eBuiltPltType.Garrison:
                    pcd = new PlatoonConstructionData(buildList.garrisonArticle.platoonParameters, pos, rot);
                    pcd.ApplyArticle(buildList.garrisonArticle);
                    break;
                case BuildPltSiteUserAction.eBuiltPltType.AntiAir:
                    pcd = new PlatoonConstructionData(buildList.antiAirArticle.platoonParameters, pos, rot);
                    pcd.ApplyArticle(buildList.antiAirArticle);
                    break;
                case BuildPltSiteUserAction.eBuiltPltType.AntiTank:
                    pcd = new PlatoonConstructionData(buildList.antiTankArticle.platoonParameters, pos, rot);
                    pcd.ApplyArticle(buildList.antiTankArticle);
                    break;
                case BuildPltSiteUserAction.eBuiltPltType.Mortar:
                    pcd = new PlatoonConstructionData(buildList.mortarArticle.platoonParameters, pos, rot);
                    pcd.ApplyArticle(buildList.mortarArticle);
                    break;
                default:
                    // Any other type, such as VisHelper_DeleteIcon, throws.
                    throw new ArgumentException();
            }

            pcd.pltMode = pcd.pltParams.isMechanized
                ? ePltMode.Special
                : ePltMode.Standard;
            // Every built site starts with its trench already Prepared.
            pcd.trenchState = eTrenchState.Prepared;
            pcd.camoParams = GameQueries.activePlayer.camoParams;
            pcd.decalParams = GameQueries.activePlayer.decalParams;
            var sourcePlayer = GameQueries.activePlayer;
            // Crew rigs are always taken from the active player's first task force.
            var sourceTaskForce = sourcePlayer.taskForces[0];
            if (sourceTaskForce.parameters.vehCrewBoidRig != null)
            {
                pcd.vehCrewBoidRig = sourceTaskForce.parameters.vehCrewBoidRig;
            }
            // Checked after the regular rig, so when both are set the nbc rig wins.
            if (sourceTaskForce.parameters.nbc_vehCrewBoidRig != null)
            {
                pcd.vehCrewBoidRig = sourceTaskForce.parameters.nbc_vehCrewBoidRig;
            }

            return pcd;
        }

        public int GetPrice(BuildPltSiteUserAction.eBuiltPltType type)
        {
            return GetPrice(type, this.buildList);
        }

        /// <summary>
        /// Static form for callers that supply their own build list instead of the instance's.
        /// </summary>
        public static int GetPrice(BuildPltSiteUserAction.eBuiltPltType type, BuildListParameters buildList)
        {
            switch (type)
            {
                case BuildPltSiteUserAction.eBuiltPltType.ListeningPost:
                    return buildList.listeningPostPrice;
                case BuildPltSiteUserAction.eBuiltPltType.Garrison:
                    return buildList.garrisonPrice;
                case BuildPltSiteUserAction.eBuiltPltType.AntiAir:
                    return buildList.antiAirPrice;
                case BuildPltSiteUserAction.eBuiltPltType.AntiTank:
                    return buildList.antiTankPrice;
                case BuildPltSiteUserAction.eBuiltPltType.Mortar:
                    return buildList.mortarPrice;
                default:
                    throw new ArgumentException();
            }
        }

        public PlatoonArticle GetPlatoonArticle(BuildPltSiteUserAction.eBuiltPltType type)
        {
            return GetPlatoonArticle(type, this.buildList);
        }

        public static PlatoonArticle GetPlatoonArticle(BuildPltSiteUserAction.eBuiltPltType type, BuildListParameters buildList)
        {
            switch (type)
            {
                case BuildPltSiteUserAction.eBuiltPltType.ListeningPost:
                    return buildList.listeningPostArticle;
                case BuildPltSiteUserAction.eBuiltPltType.Garrison:
                    return buildList.garrisonArticle;
                case BuildPltSiteUserAction.eBuiltPltType.AntiAir:
                    return buildList.antiAirArticle;
                case BuildPltSiteUserAction.eBuiltPltType.AntiTank:
                    return buildList.antiTankArticle;
                case BuildPltSiteUserAction.eBuiltPltType.Mortar:
                    return buildList.mortarArticle;
                default:
                    throw new ArgumentException();
            }
        }

        #endregion

        private static SceneSingletonAccessor<PltSiteManager> ia = new SceneSingletonAccessor<PltSiteManager>();

        // Main SIte record
        public class PltSiteRecord : IEquatable<PltSiteRecord>
        {
            /// <summary>
            /// Initial value is always overwritten by the constructor.
            /// </summary>
            public BuildPltSiteUserAction.eBuiltPltType type = BuildPltSiteUserAction.eBuiltPltType.Garrison;
            public Vector3 position;
            public Quaternion rotation;
            /// <summary>
            /// Null until ResolveBuildSites spawns the platoon for this record.
            /// </summary>
            public PlatoonCore linkedPlt;
            /// <summary>
            /// Marks records that Revert removes and that the deletion markers and onlyNew lookups
            /// select.
            /// </summary>
            public bool isNew;

            public PltSiteRecord(BuildPltSiteUserAction.eBuiltPltType type, Vector3 position, Quaternion rotation, bool isNew)
            {
                this.type = type;
                this.position = position;
                this.rotation = rotation;
                this.isNew = isNew;
            }

            public override bool Equals(object obj)
            {
                var o = obj as PltSiteRecord;

                if (o == null) return false;
                else return Equals(o);
            }

            /// <summary>
            /// linkedPlt and isNew are left out, so a placed site and its spawned counterpart
            /// compare equal.
            /// </summary>
            public bool Equals(PltSiteRecord site)
            {
                return type == site.type
                    && position == site.position
                    && rotation == site.rotation;
            }

            /// <summary>
            /// Built from the same three fields that Equals compares.
            /// </summary>
            public override int GetHashCode()
            {
                return type.GetHashCode() * 27
                    + position.GetHashCode() * 13
                    + rotation.GetHashCode() * 7;
            }
        }
    }
}
