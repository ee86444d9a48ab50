/*
 * Unity asset that holds the build options offered for a force. Each sector gets a platoon
 * article, each article has a matching integer price, and there is one shared obstacle setting.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace meldefen.Regiments
{
    /// <summary>
    /// Makes this asset creatable from the editor's Create menu under Gameplay/BuildList.
    /// </summary>
    [CreateAssetMenu(menuName = "Gameplay/BuildList")]
    public class BuildListParameters : SerializedScriptableObject
    {
        //UI params
        public ObstacleParameters obstacle;

        //defensive sector
        [Space(5f)]
        public PlatoonArticle garrisonArticle;
        [Space(5f)]
        public PlatoonArticle listeningPostArticle;
        [Space(5f)]
        //artillery sector
        public PlatoonArticle mortarArticle;
        [Space(5f)]
        //anti-air sector
        public PlatoonArticle antiAirArticle;
        [Space(5f)]
        //anti-tank sector
        public PlatoonArticle antiTankArticle;

        //prices
        public int garrisonPrice = 3;
        public int listeningPostPrice = 2;
        public int mortarPrice = 6;
        public int antiAirPrice = 4;
        public int antiTankPrice = 5;
    }
}
