/*
 * Provides a four-button difficulty picker whose current choice is read from outside through
 * difficulty. Enabling the object attaches click handlers and selects Medium. Each button routes
 * to ButtonHandler, which stores the level and gives only the chosen button the highlighted
 * sprite.
 */
using meldefen.Regiments.GameModes;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class CampaignSelectionDifficultyLevels : MonoBehaviour
    {

        public static CampaignSelectionDifficultyLevels active => ia.instance;
        private static SingletonAccessor<CampaignSelectionDifficultyLevels> ia = new SingletonAccessor<CampaignSelectionDifficultyLevels>(false);


        public Button easyButton;
        public Button mediumButton;
        public Button hardButton;
        public Button masterButton;

        public Sprite normalSprite;
        public Sprite selectedOverrideSprite;

        /// <summary>
        /// Set only by ButtonHandler; other code reads it, for example when a campaign is accepted.
        /// </summary>
        public eModeDifficulty difficulty { get; protected set; }



        /// <summary>
        /// Selecting Medium here resets the difficulty to Medium every time the picker is enabled,
        /// discarding any earlier choice.
        /// </summary>
        private void OnEnable()
        {
            easyButton.onClick.AddListener(EasyButtonHandler);
            mediumButton.onClick.AddListener(MediumButtonHandler);
            hardButton.onClick.AddListener(HardButtonHandler);
            masterButton.onClick.AddListener(MasterButtonHandler);

            MediumButtonHandler();
        }
        /// <summary>
        /// Removing the listeners keeps a later OnEnable from adding a second copy of each handler.
        /// </summary>
        private void OnDisable()
        {
            easyButton.onClick.RemoveListener(EasyButtonHandler);
            mediumButton.onClick.RemoveListener(MediumButtonHandler);
            hardButton.onClick.RemoveListener(HardButtonHandler);
            masterButton.onClick.RemoveListener(MasterButtonHandler);
        }

        private void EasyButtonHandler()
        {   ButtonHandler(eModeDifficulty.Easy, easyButton);   }
        private void MediumButtonHandler()
        {   ButtonHandler(eModeDifficulty.Medium, mediumButton);   }
        private void HardButtonHandler()
        {   ButtonHandler(eModeDifficulty.Hard, hardButton);   }
        private void MasterButtonHandler()
        {   ButtonHandler(eModeDifficulty.Master, masterButton);   }

        /// <summary>
        /// Resets all four sprites first and then marks the chosen button, so exactly one button
        /// looks selected.
        /// </summary>
        private void ButtonHandler(eModeDifficulty diff, Button button)
        {
            difficulty = diff;
            ClearOverrides();
            button.image.sprite = selectedOverrideSprite;
        }

        private void ClearOverrides()
        {
            easyButton.image.sprite = normalSprite;
            mediumButton.image.sprite = normalSprite;
            hardButton.image.sprite = normalSprite;
            masterButton.image.sprite = normalSprite;
        }

    }
}
