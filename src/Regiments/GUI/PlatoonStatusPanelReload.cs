/*
 * Shows artillery reload progress by picking one sprite from an ordered array for a bar image.
 * Hide disables the bar, label and arrow, and UpdateReload enables them again before choosing the
 * sprite.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using meldefen.Regiments.Platoons;
using System.Linq;

namespace meldefen.Regiments.GUI
{
    public class PlatoonStatusPanelReload : MonoBehaviour
    {
        public Sprite[] sprites;
        public TextMeshProUGUI label;
        public Image barImage;
        public Image arrow;
        public void Hide()
        {
            barImage.enabled = false;
            label.enabled = false;
            arrow.enabled = false;
        }

        public void UpdateReload(PlatoonCore platoon)
        {
            barImage.enabled = true;
            label.enabled = true;
            arrow.enabled = true;

            if (platoon.weaponQueries.TryGetAimReloadProgress(out float progress))
            {
                // Exactly 1 would floor to sprites.Length, one past the last index, so the last
                // sprite is used instead; for example, with 4 sprites a progress of 0.6 gives
                // floor(2.4) = 2.
                if(progress == 1f)
                {
                    barImage.sprite = sprites.Last();
                }
                else
                {
                    int spriteIndex = Mathf.FloorToInt(progress * sprites.Length);
                    barImage.sprite = sprites[spriteIndex];
                }
            }
            else
            {
                // Without any reload progress, the bar shows the last sprite.
                barImage.sprite = sprites.Last();
            }
        }
    }
}
