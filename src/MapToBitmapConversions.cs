/*
 * Converts between world positions and pixel coordinates by scaling the x and z axes with
 * map-size-to-bitmap-size ratios and applying MapInfo offsets. It can also sample a pixel colour
 * at a world position or raise a converted point onto the terrain with a raycast. A pair of debug
 * routines round-trip sample points through both directions and log the results.
 */
using UnityEngine;

namespace meldefen
{
    public static class MapToBitmapConversions
    {
        public static Vector2 MapPointToBitmapPoint(Vector3 pos, int bitmapWidth, int bitmapHeight, bool isPlaymap = false)
        {
			// isPlaymap switches to the play-area size and offsets; the inverse conversions below
			// always use the full-map values.
			int mapWidth = isPlaymap ? MapInfo.playWidth : MapInfo.width;
            int mapHeight = isPlaymap ? MapInfo.playLength : MapInfo.length;

            float metersPerPixelW =  (float)mapWidth / bitmapWidth;
            float metersPerPixelH =  (float)mapHeight / bitmapHeight;

			float xOff = isPlaymap ? MapInfo.xPlayOffset : MapInfo.xOffset;
			float zOff = isPlaymap ? MapInfo.zPlayOffset : MapInfo.zOffset;

            // Example: a 2048-wide map on a 1024-wide bitmap gives 2 meters per pixel, so x 100
            // with offset 1024 maps to 562. The result is neither clamped nor rounded.
            return new Vector2(
				(pos.x + xOff) / metersPerPixelW,
				(pos.z + zOff) / metersPerPixelH
            );
        }

        public static Color GetPixelByMapPoint(Vector3 pos, Texture2D bitmap)
        {
            float metersPerPixelW = (float)MapInfo.width / bitmap.width;
            float metersPerPixelH = (float)MapInfo.length / bitmap.height;

            float xOff = MapInfo.xOffset;
            float zOff = MapInfo.zOffset;

            float x = (pos.x + xOff) / metersPerPixelW;
            float y = (pos.z + zOff) / metersPerPixelH;
            // The int casts truncate toward zero, so x −0.5 reads column 0; out-of-range indices
            // are clamped or repeated according to the texture's wrap mode.
            return bitmap.GetPixel((int)x, (int)y);
        }

        public static Vector3 ConvertPixelToMapPoint(int x, int y, int bitmapWidth, int bitmapHeight, bool needToSampleHeight)
        {
            return ConvertPixelToMapPoint(new Vector2(x, y), bitmapWidth, bitmapHeight, needToSampleHeight);
        }

        public static Vector3 ConvertPixelToMapPoint(Vector2 pixel, int bitmapWidth, int bitmapHeight, bool needToSampleHeight)
        {
            float metersPerPixelW = (float)MapInfo.width / bitmapWidth;
            float metersPerPixelH = (float)MapInfo.length / bitmapHeight;

            return ConvertPixelToMapPoint(pixel, metersPerPixelW, metersPerPixelH, needToSampleHeight);
        }

        public static Vector3 ConvertPixelToMapPoint(Vector2 pixel, float scaleWidth, float scaleHeight, bool needToSampleHeight)
        {
            float xOff = MapInfo.xOffset;
            float zOff = MapInfo.zOffset;

            // Undoes MapPointToBitmapPoint for the full map: scale up, then subtract the offset
            // that was added.
            float posX = (pixel.x * scaleWidth) - xOff;
            float posZ = (pixel.y * scaleHeight) - zOff;

            RaycastHit hit;
            // Height comes from the raycast hit only when sampling is requested and the raycast
            // reports a hit; otherwise y stays 0.
            if (needToSampleHeight && CustomRaycast.RaycastFromSky(new Vector3(posX, 0, posZ), out hit, GLOBALS.LAYER_TERRAIN_BIT_MASK, 250f))
            {
                return new Vector3(posX, hit.point.y, posZ);
            }

            return new Vector3(posX, 0, posZ);
        }

        //Debug Methods to test MapToBitmap coordinate conversions:
        public static void ConversionsTests()
        {
            if (TestConversionBackAndForth(0, 0, 1024, 1024))
                Debug.Log("Test 1 succesful");
            else Debug.LogError("Test 1 Failed");

            if (TestConversionBackAndForth(777, 777, 1024, 1024))
                Debug.Log("Test 2 succesful");
            else Debug.LogError("Test 2 Failed");

            if (TestConversionBackAndForth(-777, -777, 1024, 1024))
                Debug.Log("Test 3 succesful");
            else Debug.LogError("Test 3 Failed");

            if (TestConversionBackAndForth(-1024, -1024, 511, 511))
                Debug.Log("Test 4 succesful");
            else Debug.LogError("Test 4 Failed");
        }

        public static bool TestConversionBackAndForth(float x, float y, int xRes, int yRes)
        {
            Vector3 mapPoint = new Vector3(x, 0, y);
            Vector2 convertedPoint = MapPointToBitmapPoint(mapPoint, xRes, yRes);
            Debug.Log("Map " + mapPoint + " -> Bitmap " + convertedPoint + " conversion");
            Vector3 convertedBack = ConvertPixelToMapPoint(convertedPoint, xRes, yRes, false);
            Debug.Log("Bitmap " + convertedPoint + " -> Map " + convertedBack + " conversion");
            // Unity's Vector3 == allows a small tolerance, so rounding from the divide and
            // multiply does not fail the comparison.
            return convertedBack == mapPoint;
        }
    }

}
