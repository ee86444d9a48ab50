/*
 * Holds only static state: a parent object, two scale factors, a public mask and an object count.
 */
using UnityEngine;

namespace meldefen
{
    public static class MaskedFloodFill
    {
        private static GameObject ParentObject;
        private static float scaleWidth;
        private static float scaleHeight;
        public static int combinedMask;
        private static int fillObjectsCount;
    }
}
