/*
 * Holds the save-version settings for a save manager and decides whether a file's version may be
 * loaded.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.SaveStates
{
    public abstract class SaveManagerBase : GlobalBehaviour
    {
        [Header("Save Version")]
        public List<int> validSaveVersions;
        public int currentSaveVersion = 1;

        /// <summary>
        /// Passes the current version or any listed one; a null list just leaves the current
        /// version as the only pass.
        /// </summary>
        public virtual bool IsSaveVersionValid(int saveVersion)
        {
            if (saveVersion == currentSaveVersion) return true;

            if(validSaveVersions.IsNotNull() && validSaveVersions.Exists(s => s == saveVersion))
            {
                return true; //Exists in Valid list
            }

            //Nothing condition satisfied
            return false;
        }
    }
}
