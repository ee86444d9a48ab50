/*
 * On each enable, finds the camera for camMarker and feeds its TranslucentImageSource to the image
 * as blur source; it expects that camera to carry one.
 */
using LeTai.Asset.TranslucentImage;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI
{
    public class UIBlurSourceSetter : MonoBehaviour
    {
        // Fields
        public eCameraMarkers camMarker;
		public TranslucentImage image;
        private TranslucentImageSource source;

        // Methods
        private void Reset()
        {
            image = GetComponent<TranslucentImage>();
        }

        private void OnEnable()
        {
            source = CameraMarkerManager.GetCamera(camMarker).GetComponent<TranslucentImageSource>();
            image.source = source;
        }
    }
}
