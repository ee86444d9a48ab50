using UnityEngine;

namespace meldefen.Regiments.AI.Skitter
{
    /// <summary>
    /// A AI request that requires resource allocation, and is fully controlled by the queue.
    /// Essentially, the final link in the request decision chain.
    /// </summary>
    public interface ISkitterBuyRequest
    {
        // Called to verify that this request is possible to both afford and execute. Must be cheap.
        bool IsAffordable();

        /// <summary>
        /// IsImpossible is a separate check from IsAffordable, so a request can be unaffordable now
        /// but still possible.
        /// </summary>
        bool IsImpossible();

        // Called once its the request's turn to be purchased.
        void Buy();

        /// <summary>
        /// Priority orders requests within the queue.
        /// </summary>
        float priority { get; }
    }
}
