/*
 * Displays one victim row: the platoon type name, its kill count and its icon, all tinted with one
 * color.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.PostBattleStats
{
    public class KillHiScoreVictimItem : MonoBehaviour
    {
        public TextMeshProUGUI count;
        public TextMeshProUGUI unitName;
        public Image icon;

        public void SetItem(Color color, string unitName, int count, Sprite sprite)
        {
            this.unitName.text = unitName;
            this.count.text = count.ToString();
            icon.sprite = sprite;
            // The icon is hidden when no sprite is found for the type.
            icon.enabled = sprite != null;

            this.unitName.color = color;
            this.count.color = color;
            icon.color = color;
        }
    }
}
