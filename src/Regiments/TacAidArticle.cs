/*
 * Holds a serializable tac-aid entry whose price and recharge delay come either from its shared
 * parameters or from per-entry overrides, and which can be copied field by field.
 */
using meldefen.Regiments.TacAids;
using UnityEngine;
namespace meldefen.Regiments
{
    [System.Serializable]
    public class TacAidArticle
    { 
        public int actualPrice
        {
            get
            {
                // An override value applies only when its flag is set, so changing CPPrice alone
                // leaves the price taken from the shared parameters.
                return overrideStandardPrice ? CPPrice : tacAidParameters.CPPrice;
            }
        }
        public int actualDelay
        {
            get
            {
                return overrideStandardDelay ? delay : tacAidParameters.rechargeDelay;
            }
        }
        public TacAidParametersBase tacAidParameters;
        /*
         * The following variables allow per regiment override of costs and delays
         */
        [SerializeField]
        private bool overrideStandardPrice;
        [Range(0, 200)]
        [SerializeField]
        private int CPPrice;
        //tech delay
        [SerializeField]
        [Space(5)]
        private bool overrideStandardDelay;
        [Range(0, 300)]
        [SerializeField]
        private int delay = 120;

        /// <summary>
        /// script build copy constructor
        /// </summary>
        /// <param name="source"></param>
        public TacAidArticle(TacAidArticle source)
        {
            tacAidParameters = source.tacAidParameters;
            overrideStandardPrice = source.overrideStandardPrice;
            CPPrice = source.CPPrice;
            overrideStandardDelay = source.overrideStandardDelay;
            delay = source.delay;
        }
    }

}
