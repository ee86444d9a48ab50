namespace meldefen.Mapping
{
    /// <summary>
    /// Defines *how* and *if* to align the object to ground.
    /// </summary>
    public enum eAlignMode
    {
        /// <summary>
        /// No alignment.
        /// </summary>
        None,
        /// <summary>
        /// Use height as is.
        /// </summary>
        Direct,
        /// <summary>
        /// Take influence of surrondings, but only if they are higher.
        /// </summary>
        PositiveOnly,
        /// <summary> Align to water level. </summary>
        WaterSurface,
    }
}
