namespace meldefen.Regiments.Navigation
{
    /// <summary>
    /// Area masks made of eNavMask areas: Land leaves water out, Open leaves out urban and forest too.
    /// </summary>
    public enum eNavMaskPatterns
    {
        Any = -1,
        Land = ~(1 << eNavMask.Water),
        Open = Land & ~(1 << eNavMask.Urban) & ~(1 << eNavMask.Forest),
    }
}
