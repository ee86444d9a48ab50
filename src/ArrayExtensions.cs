/*
 * In-place array helpers. Mult scales every float element and returns the same array so calls can
 * be chained. Fill writes one value into every slot.
 */
namespace meldefen
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// Multiply all the elements by "mult"
        /// </summary>
        public static float[] Mult(this float[] array, float mult)
        {
            for (int ii = 0; ii < array.Length; ii++)
            {
                array[ii] *= mult;
            }

            return array;
        }

        public static void Fill<T>(this T[] array, T value)
        {
            for (int ii = 0; ii < array.Length; ii++)
            {
                array[ii] = value;
            }
        }
    }
}
