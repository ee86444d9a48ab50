/*
 * At scene setup, takes the Light on the MainSun marker object and hands it to the frustum-shadow
 * and haze components on this object, skipping whichever one is absent.
 */
using DeepSky.Haze;
using UnityEngine;

namespace meldefen
{
    public class CameraLightSetter : SceneBehaviour
    {
        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            
            var frustumShadow = GetComponent<NGSS_FrustumShadows>();
            var hazeView = GetComponent<DS_HazeView>();
            var mainSun = StructMarkerManager.GetGO(eStructureMarkers.MainSun, false).GetComponent<Light>();

            if (frustumShadow != null)
                frustumShadow.mainShadowsLight = mainSun;
            if (hazeView != null)
                hazeView.DirectLight = mainSun;
        }
    }
}
