namespace MoreLinq
{
    /// <summary>
    /// Directions for sorting, indicating whether values should be sorted ascending
    /// or descending.
    /// </summary>
    public enum OrderByDirection
    {
        /// <summary>
        /// A directive to sort one sequence before another in ascending order.
        /// </summary>
        Ascending,
        /// <summary>
        /// A directive to sort one sequence before another in descending order.
        /// </summary>
        Descending,
    }
}
