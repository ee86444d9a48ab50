namespace meldefen.Regiments.Navigation
{
    /// <summary>
    /// Nav mesh area indices; 0 to 2 are the engine's built-in Walkable, Not Walkable and Jump.
    /// </summary>
    public enum eNavMask
    {
        Walkable = 0,
        NotWalkable = 1,
        Jump = 2,
        Urban = 3,
        Forest = 4,
        Water = 5,
    }
}
