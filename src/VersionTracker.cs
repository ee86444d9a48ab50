/*
 * Holds version number parts for the scene's single tracker, builds version and build id strings
 * from them, logs the stored version when enabled, and reports Steam and debug-action settings as
 * readable text.
 */
using UnityEngine;
using meldefen.Regiments;
using meldefen.Regiments.Steam;

namespace meldefen
{
    public class VersionTracker : MonoBehaviour
    {
        private static SceneSingletonAccessor<VersionTracker> ia = new SceneSingletonAccessor<VersionTracker>(false);
        public static VersionTracker active { get { return ia.instance; } }

        public SteamManager steamManager;
        /// <summary>
        /// True when the SteamManager's GameObject is inactive or its DISABLE_STEAMSTUFF flag is
        /// set.
        /// </summary>
        bool isSteamworksDisabled { get { return !steamManager.gameObject.activeSelf || steamManager.DISABLE_STEAMSTUFF; } }

        public string group0;
        public string group1;
        public string group2;
        public string postfix;
        public string currentVersion;
        string newVersionPreview { get { return "New version: " + coreVersion; } }
        /// <summary>
        /// Joins the three groups with dots and appends postfix directly, so 1, 4, 2 and b give
        /// 1.4.2b.
        /// </summary>
        string coreVersion { get { return group0 + "." + group1 + "." + group2 + postfix; } }
        public string buildID;

        public void UpdateBuildID()
        {
            var build_date = System.DateTime.Now;
            // Reads the version from the scene's active tracker, which need not be this one, then
            // appends the day and the hour as two digits each, so day 7 and hour 15 give
            // 1.4.2b.0715.
            buildID = active.coreVersion + "." + build_date.Day.ToString("00") + build_date.Hour.ToString("00");
        }

        void OnEnable()
        {
            // Logs currentVersion, which is set apart from the groups and is not changed by
            // UpdateBuildID.
            Debug.Log("Build Version: " + currentVersion);
        }

        string debugState
        {
            get
            {
                // Labels the global debug-action restriction; any value outside the three known
                // cases shows as ---.
                string basic = "Debug Actions: ";
                switch (GLOBALOVERRIDES.active.debugActionRestriction)
                {
                    case GLOBALOVERRIDES.eDebugActionsRestriction.Always:
                        return basic + "Always";
                    case GLOBALOVERRIDES.eDebugActionsRestriction.AllowedOnPrompt:
                        return basic + "On prompt";
                    case GLOBALOVERRIDES.eDebugActionsRestriction.NotAllowed:
                        return basic + "Not Allowed";
                    default:
                        return basic + "---";
                }
            }
        }
    }
}
