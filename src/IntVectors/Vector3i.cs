namespace IntVectors
{
    /// <summary>
    /// Three integers, used as a 3D size or index.
    /// </summary>
    public struct Vector3i
    {
        public int x;
        public int y;
        public int z;

        public Vector3i(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }
}
