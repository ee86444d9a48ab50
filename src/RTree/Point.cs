namespace RTree
{
    /// <summary>
    /// A point in three dimensions.
    /// </summary>
    public struct Point
    {
        public float[] coordinates;

        public Point(float x, float y, float z)
        {
            coordinates = new float[] { x, y, z };
        }
    }
}
