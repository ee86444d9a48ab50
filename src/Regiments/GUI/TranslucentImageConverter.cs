/*
 * Replaces this object's Image with a TranslucentImage that keeps the image's sprite, type,
 * colour, aspect, raycast and mask settings. It then sets fixed blur look values and adds a
 * UIBlurSourceSetter for camMarker.
 */
using LeTai.Asset.TranslucentImage;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI
{
    public class TranslucentImageConverter : MonoBehaviour
    {
        // Fields
        public eCameraMarkers camMarker = eCameraMarkers.MainUI;
        public Image image;
        // Values to copy to TranslucentImage
        private Sprite sprite;
        private Image.Type type;
        private Color color;
        private bool preserveAspect;
        private bool raycastTarget;
        private bool maskable;

        // Methods
        private void Reset()
        {
            image = GetComponent<Image>();
        }

        private void Convert()
        {
            // Store values
            sprite = image.sprite;
            type = image.type;
            color = image.color;
            preserveAspect = image.preserveAspect;
            raycastTarget = image.raycastTarget;
            maskable = image.maskable;

            // Convert
            DestroyImmediate(image);
            TranslucentImage tImg = gameObject.AddComponent<TranslucentImage>();
            
            // Paste values
            tImg.sprite = sprite;
            tImg.type = type;
            tImg.color = color;
            tImg.preserveAspect = preserveAspect;
            tImg.raycastTarget = raycastTarget;
            tImg.maskable = maskable;
            
            // Adjust other values
            tImg.vibrancy = 0f;
            tImg.brightness = 0f;
            tImg.spriteBlending = 0.85f;
            tImg.flatten = 0f;

            // Camera source
            var setter = gameObject.AddComponent<UIBlurSourceSetter>();
            setter.camMarker = camMarker;
        }
    }
}
