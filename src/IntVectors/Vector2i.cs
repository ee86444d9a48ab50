namespace IntVectors
{
    /// <summary>
    /// A pair of integers, used as a 2D size or index.
    /// </summary>
    public struct Vector2i
    {
        public int x;
        public int y;

        public Vector2i(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
