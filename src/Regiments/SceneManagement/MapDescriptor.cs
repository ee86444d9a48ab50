using System.Collections.Generic;
using meldefen.Regiments.Atmospehrics;
using meldefen.Regiments.Audio;
using meldefen.Regiments.GameModes;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace meldefen.Regiments.SceneManagement
{
    // Special asset type with metadata for each map within the game
    // Paired up with a Unity Scene and with a subScene that contains procedurally generated content.
    [CreateAssetMenu(menuName = "Map/MapDescriptor")]
    public class MapDescriptor : ScriptableObject
    {
        /// <summary>
        /// The defaults are only prefixes for localization keys and are meant to be completed per
        /// map.
        /// </summary>
        public string nameLocID = "LS_MapName_";
        public string descLocID = "LS_MapDesc_";

        public bool isServiceScene;

        [Space(3)]
        public string internalName = "just scenename, no extension, must be in Asset/Scenes/";

        [Space(3)] public string designersHint = "";

        public string size = "LS_MapSize_Small";

        [Space(5)] public Sprite previewImg;

        // optional for service scene - it doesn't participate in other components
        public List<GameModeParametersBase> allowedGameModes;

        public bool debug_UseFirstAtmoByDefault;
        public List<AtmosphereParameters> atmoses;
        public AudioEnvironmentParameters audioEnv;
        public FarscapeEffectsParameters farscapeEffects;
        public GameObject pointArrayPrefab;

        /// <summary>
        /// Scene names are derived; for example internalName "Hills" gives "Hills_GenResults" and
        /// "Hills_PointArray".
        /// </summary>
        public string genResultName => internalName + "_GenResults";
        public string pointArrayName => internalName + "_PointArray";

        public Scene GetGenResSceneObject()
        {
            return SceneManager.GetSceneByName(genResultName);
        }

        public Scene GetMarkupSceneObject()
        {
            return SceneManager.GetSceneByName(internalName);
        }
    }
}
