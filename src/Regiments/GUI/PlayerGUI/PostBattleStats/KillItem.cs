/*
 * Shows a name and an icon in one color; kill entries use it for both the killer side and the loss
 * side, and the icon is hidden when the sprite is null.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.PostBattleStats
{
    public class KillItem : MonoBehaviour
    {
        public TextMeshProUGUI text;
        public Image icon;

        public void SetItem(Color color, string text, Sprite sprite)
        {
            this.text.text = text;
            this.text.color = color;
            icon.sprite = sprite;
            this.icon.color = color;
            icon.enabled = sprite != null;
        }
    }
}
