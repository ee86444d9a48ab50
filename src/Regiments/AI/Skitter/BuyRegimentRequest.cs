/*
 * Wraps the purchase of one task force article so the AI shopping queue can rank and resolve it
 * like a platoon request. It counts as affordable when the article's regiment is available to the
 * shop's commander, and it becomes impossible once the article is bought.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Shopping;

namespace meldefen.Regiments.AI.Skitter
{
    public class BuyRegimentRequest : ISkitterBuyRequest
    {
        public float priority { get; private set; }
        public TaskForceShop tfShop { get; private set; }
        public TaskForceArticleInstance selectedItem { get; private set; }


        public BuyRegimentRequest(TaskForceShop regimentsShop, TaskForceArticleInstance item, float priority)
        {
            this.priority = priority;
            selectedItem = item;
            this.tfShop = regimentsShop;
        }


        public void Buy()
        {
            tfShop.BuyTFArticle(selectedItem);
        }


        public bool IsAffordable()
        {
            return selectedItem.IsRegimentAvailableFor(tfShop.commander);
        }

        public bool IsImpossible()
        {
            // Purchases shouldn't run out
            return selectedItem.isBought;
        }
    }
}
