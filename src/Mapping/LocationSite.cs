/*
 * When the scene is set up, registers a label zone on the map at this object's position, with the
 * configured strings and text color, under a new random ID.
 */
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Mapping
{
    public class LocationSite : SceneBehaviour
    {
        public Color textColor = Color.white;
        public string[] strings;
        
        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();

            var id = WPUtils.GetRandomID();
            var pos = transform.position;
            MapZoneFactory.active.MakeLabelZone(id, strings, textColor, pos, 5f);
        }
    }
}
