/*
 * Draws planned platoon sites as instanced props. At scene setup every VisualRecord in the valid
 * and the invalid lists gets its own InstancedPropArray on a new child object, together with a
 * matrix list that the array is given. Each SceneUpdate clears all matrix lists, adds a marker for
 * the active build action (taken from the invalid list when placement is refused), adds delete
 * icons over new sites near the cursor during deployment, adds one matrix for each site whose type
 * matches a record, and then hands every list to its prop array.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Mapping.PropAreaConstruction;
using meldefen.Regiments.UserActions;
using UnityEngine;

namespace meldefen.Regiments
{
    public class PltSiteManagerVisuals : SceneBehaviour
    {
        /// <summary>
        /// Scale of 40 by 1 by 40 used for every drawn site, cursor marker and delete icon.
        /// </summary>
        public static Vector3 adjScale = new Vector3(40, 1, 40);

        public List<VisualRecord> visRecords;
        public List<VisualRecord> invalidVisRecords;

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();

            var container = new GameObject("PltSiteVisuals");
            container.transform.SetParent(transform);

            foreach (var visRec in visRecords)
            {
                visRec.trses = new List<Matrix4x4>();
                
                var propArray = container.AddComponent<InstancedPropArray>();
                var mpp = visRec.propParameters;
                // The trses list handed over here is the same object that SceneUpdate refills each
                // frame.
                propArray.SetAssets(mpp.renderDatas, false, mpp.layer, visRec.trses, mpp.maxRenderDist, mpp.doFrustrumCulling, mpp.camMarker);
                
                visRec.propArray = propArray;
            }

            foreach (var visRec in invalidVisRecords)
            {
                visRec.trses = new List<Matrix4x4>();

                var propArray = container.AddComponent<InstancedPropArray>();
                var mpp = visRec.propParameters;
                propArray.SetAssets(mpp.renderDatas, false, mpp.layer, visRec.trses, mpp.maxRenderDist, mpp.doFrustrumCulling, mpp.camMarker);

                visRec.propArray = propArray;
            }
        }

        protected override void SceneUpdate()
        {
            base.SceneUpdate();

            var siteManager = PltSiteManager.active;

            // Lists are rebuilt from scratch every update, so a marker is shown only while its
            // condition still holds.
            visRecords.ForEach(vr => vr.trses.Clear());
            invalidVisRecords.ForEach(vr => vr.trses.Clear());

            var ua = siteManager.activeUA;

            //handle active ua
            if (ua != null && ua.state != BuildUserActionBase.ePlaceState.Inactive && ua.isDrawing)
            {
                // While Placing, CanPlaceSite picks the valid or invalid record; while Refining
                // the valid record is always used. Either way the record is matched by the
                // action's type.
                var visRec = (ua.state == BuildUserActionBase.ePlaceState.Placing
                    ? siteManager.activeUA.CanPlaceSite()
                    : true)
                        ? visRecords.Find(r => r.type == siteManager.activeUA.type)
                        : invalidVisRecords.Find(r => r.type == siteManager.activeUA.type);

                if (ua.state == BuildUserActionBase.ePlaceState.Placing)
                {
                    // Placing follows the cursor on the terrain, with no rotation.
                    visRec.trses.Add(Matrix4x4.TRS(CursorData.active.terrainPosition, Quaternion.identity, adjScale));
                }
                else if (ua.state == BuildUserActionBase.ePlaceState.Refining)
                {
                    // Refining uses the action's placeTRS passed through CopySetS with adjScale.
                    visRec.trses.Add(ua.placeTRS.CopySetS(adjScale));
                }
            }

            //show deletion area during deployment
            if(GameQueries.isInDeployment
                && ua != null
                && ua.state == BuildUserActionBase.ePlaceState.Placing)
            {
                var deleteVisRec = visRecords.Find(r => r.type == BuildPltSiteUserAction.eBuiltPltType.VisHelper_DeleteIcon);

                // Only new sites within proximityRadius of the cursor get a delete icon.
                var sitesInRegion = siteManager.GetSitesAt(CursorData.active.terrainPosition, PltSiteManager.proximityRadius, true);

                deleteVisRec.trses.AddRange(sitesInRegion.Select(s => Matrix4x4.TRS(s.position, Quaternion.identity, adjScale)));
            }

            foreach(var visRec in visRecords)
            {
                for(int i = 0; i<siteManager.pltSiteRecords.Count; i++)
                {
                    var site = siteManager.pltSiteRecords[i];

                    // Outside deployment, sites whose platoon has not been spawned are hidden;
                    // during deployment every site is drawn.
                    if (!GameQueries.isInDeployment 
                        && NullChecks.isNull(site.linkedPlt))
                        continue;

                    if (site.type != visRec.type)
                        continue;

                    visRec.AddSite(site);
                }
            }

            // Pushed after all additions so each prop array receives the complete list for this
            // frame.
            visRecords.ForEach(vr => vr.propArray.SetTRSes(vr.trses));
            invalidVisRecords.ForEach(vr => vr.propArray.SetTRSes(vr.trses));
        }

        [System.Serializable]
        public class VisualRecord
        {
            public BuildPltSiteUserAction.eBuiltPltType type = BuildPltSiteUserAction.eBuiltPltType.Garrison;

            public MultiPropParameters propParameters;

            /// <summary>
            /// Created at runtime in OnSceneSetUp rather than serialized.
            /// </summary>
            [System.NonSerialized]
            public InstancedPropArray propArray;
            [System.NonSerialized]
            public List<Matrix4x4> trses;

            public void AddSite(PltSiteManager.PltSiteRecord site)
            {
                trses.Add(Matrix4x4.TRS(site.position, site.rotation, adjScale));
            }
        }
    }
}
