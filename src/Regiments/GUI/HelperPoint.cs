/*
 * Shows one pooled sprite marker: Init sets its sprite, colour and uniform scale, Draw places and
 * reveals it, and Hide only disables the Image so the object stays active for reuse. It starts
 * hidden from Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI
{
    public class HelperPoint : MonoBehaviour
    {
        public Image image;

        void Awake()
        {
            Hide();
        }

        public void Init(float size, Sprite sprite, Color color)
        {
            image.sprite = sprite;
            image.color = color;

            // size multiplies all three axes of localScale, so a size of 2 doubles the marker.
            image.rectTransform.localScale = Vector3.one * size;
        }

        public void Draw(Vector3 position)
        {
            Draw(position, Quaternion.identity);
        }

        public void Draw(Vector3 position, Quaternion rot)
        {
            image.enabled = true;
            transform.position = position;
            transform.rotation = rot;
        }

        public void Hide()
        {
            image.enabled = false;
        }
    }
}
