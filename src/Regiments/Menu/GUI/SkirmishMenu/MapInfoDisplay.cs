/*
 * Shows the chosen map's preview image in a UI Image, and falls back to randomSprite when no map
 * is chosen.
 */
namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
    using meldefen.Regiments.SceneManagement;
    using UnityEngine;
    using UnityEngine.UI;

    public class MapInfoDisplay : MonoBehaviour
    {
        [SerializeField]
        private Image mapPreview;
        public Sprite randomSprite;

        public void SetMapDescriptor(MapDescriptor mapDescriptor)
        {
            this.mapPreview.sprite = (mapDescriptor == null) ? this.randomSprite : mapDescriptor.previewImg;
            // White leaves the sprite's own colours untinted.
            this.mapPreview.color = Color.white;
        }

        public void Clear()
        {
            this.mapPreview.sprite = this.randomSprite;
            // This is the same reset that a null map gets in SetMapDescriptor.
            this.mapPreview.color = Color.white;
        }
    }
}
