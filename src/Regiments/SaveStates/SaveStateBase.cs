/*
 * Base class for the save states, providing JSON round trips through Unity's JsonUtility.
 */
using UnityEngine;

namespace meldefen.Regiments.SaveStates
{
    public abstract class SaveStateBase
    {
        public const int UNDEF = -1;

        public virtual string ToJson()
        {
            // Output is pretty-printed only when debug actions are allowed.
            return JsonUtility.ToJson(this, GLOBALOVERRIDES.AreDebugActionsAllowed);
        }

        public virtual void LoadFromJson(string a_Json)
        {
            // Null or empty input leaves every field unchanged.
            if (string.IsNullOrEmpty(a_Json))
                return;

            JsonUtility.FromJsonOverwrite(a_Json, this);
        }
    }
}
