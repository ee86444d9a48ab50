/*
 * Stores a built platoon site's type, position and rotation, and on Load adds the site back to the
 * active PltSiteManager.
 */
using System;
using UnityEngine;
using meldefen.Regiments.UserActions;

namespace meldefen.Regiments.SaveStates
{
    [Serializable]
    public class PltSiteSaveState : SaveStateBase
    {
        #region Lifecycle
        public PltSiteSaveState()
        {
        }
        #endregion

        #region Save & Load
        //////////////////////////////////////////////////////////////////////////
        public void Save (PltSiteManager.PltSiteRecord site)
        {
            // Copies the record's values as they are; the build place is checked only when the
            // site is loaded.
            type = site.type;
            position = site.position;
            rotation = site.rotation;
        }

        //////////////////////////////////////////////////////////////////////////
        public void Load ()
        {
            // A site whose position is no longer a valid build place inside the deployment area is
            // dropped without a message.
            bool success = DeployUtils.IsValidBuildPlace(this.position, checkForDeploymentArea:true);
	        if(!success)
            {
		        return;
            }

            PltSiteManager.PltSiteRecord site = new PltSiteManager.PltSiteRecord (this.type, this.position, this.rotation, false);
            PltSiteManager.active.Add (site, adjustEPs: false);
        }
        #endregion Save & Load

        #region Data
        public Vector3 position;
        public Quaternion rotation;
        /// <summary>
        /// Keeps Garrison when the JSON being loaded has no type, because overwrite-loading leaves
        /// missing fields unchanged.
        /// </summary>
        public BuildPltSiteUserAction.eBuiltPltType type = BuildPltSiteUserAction.eBuiltPltType.Garrison;
        #endregion // Data
    }
}
