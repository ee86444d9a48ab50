namespace meldefen.Mapping.PropAreaConstruction
{
    /// <summary>
    /// Describes specification for propsampler.cs
    /// </summary>
    public interface IBlockPlaceable
    {
        /// <summary>
        /// Blocks with the same payload may be grouped together.
        /// </summary>
        bool IsSamePayload(IBlockPlaceable other);
    }
}
