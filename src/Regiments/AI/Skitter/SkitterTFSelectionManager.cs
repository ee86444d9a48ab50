/*
 * Each scene update, if the commander's task-force shop has any article that reports itself
 * available for this skitter's commander, this buys one randomly chosen article that is not yet
 * bought. The purchase goes through a BuyRegimentRequest, with 0 passed as its last argument.
 */
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Shopping;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.AI.Skitter
{
    public class SkitterTFSelectionManager : SkitterBase
    {
        public List<ISkitterBuyRequest> requests { get; protected set; }
        
        protected override void Awake()
        {
            base.Awake();
            this.requests = new List<ISkitterBuyRequest>();
        }

        protected override void SceneUpdate()
        {
            if (this.CanBuyRegiment())
            {
                var regimentsArticles = this.commander.tfShop.taskForceArticles
                    .Where(rsi => rsi.isBought == false);

                // Stops when every article is already bought, since there is then nothing to pick.
                if (regimentsArticles.Count() == 0)
                    return;

                var regiment = regimentsArticles.GetRandom();
                var buyRegimentRequest = new BuyRegimentRequest(this.commander.tfShop, regiment, 0);
                buyRegimentRequest.Buy();
            }
        }

        private bool CanBuyRegiment()
        {
            return this.commander.tfShop.taskForceArticles.Exists(rsi => rsi.IsRegimentAvailableFor(this.skitter.commander));
        }
    }
}
