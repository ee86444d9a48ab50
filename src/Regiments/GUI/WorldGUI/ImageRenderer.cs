/*
 * Holds a sprite reference on a GameObject and has no behaviour of its own.
 */
namespace meldefen.Regiments.GUI.WorldGUI
{
    public class ImageRenderer : UnityEngine.MonoBehaviour
    {
        public UnityEngine.Sprite sprite;
    }
}
