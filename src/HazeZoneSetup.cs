/*
 * At start, scales the first haze zone found to twice the map's width and length.
 */
using UnityEngine;
using DeepSky.Haze;
using meldefen;

namespace meldefen
{
    public class HazeZoneSetup : MonoBehaviour
    {
        private void Start()
        {
            FindObjectOfType<DS_HazeZone>().transform.localScale = new Vector3(MapInfo.width * 2, 100 * 100, MapInfo.length * 2);
        }
    }
}
