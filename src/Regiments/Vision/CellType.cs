namespace meldefen.Regiments.Vision
{
    /// <summary>
    /// Cell types of the line-of-sight map, as LOSMapGenerator writes them: 1 forest, 2 shrub or
    /// orchard, 3 hedge, 4 urban.
    /// </summary>
    public enum CellType
    {
        None = 0,
        Wood = 1,
        Tree = 2,
        Hedge = 3,
        Hill = 4,
    }
}
