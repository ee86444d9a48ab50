using meldefen.Regiments.Commanders;

namespace meldefen.Regiments.Shopping
{
    /// <summary>
    /// A shop entry for one task force. Once bought, it is unavailable to every commander.
    /// </summary>
    public class TaskForceArticleInstance
    {
        public TaskForceParameters parameters;
        public bool isBought;

        public TaskForceArticleInstance(TaskForceParameters parameters)
        {
            this.parameters = parameters;
        }

        /// <summary>
        /// Gets whether the regiment is available for purchase for a given Commander
        /// </summary>
        public bool IsRegimentAvailableFor(Commander commander)
        {
            // Also needs the buyer to have a free task-force slot.
            return !isBought && commander.tfShop.areFreeSlotsAvailable;
        }

    }
}
