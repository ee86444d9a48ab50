/*
 * Selectable entry in the task force shop list. It holds its article instance, raises
 * ButtonClicked with itself when its UI button is clicked, and sets or clears its header
 * highlights when selected or unselected. Every frame it disables the button once the article has
 * been bought.
 */
using meldefen.Localization;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class TaskForceShopItemButton : MonoBehaviour
    {
        public Shopping.TaskForceArticleInstance tfArticleInst;
        public event Action<TaskForceShopItemButton> ButtonClicked;

        public Button button;

        [Space(5f)]        
        public TextHighlight headerHighlight;
        public ImageHighlight headerBkgHighlight;

        private void OnEnable()
        {
            // The click listener follows the enable state, so a disabled entry cannot raise
            // clicks.
            button.onClick.AddListener(ClickHandler);
        }

        private void OnDisable()
        {
            button.onClick.RemoveListener(ClickHandler);
        }

        private void OnDestroy()
        {
            // Drops every subscriber when the entry is destroyed, including the shop panel's
            // handler.
            ButtonClicked = null;
        }

        private void ClickHandler()
        {
            ButtonClicked?.Invoke(this);
        }

        private void Update()
        {
            // Relies on SetArticle having been called before the first Update.
            button.interactable = !tfArticleInst.isBought;
        }

        public void SetSelected()
        {
            headerHighlight.ForceHighlight();
            headerBkgHighlight.ForceHighlight();
        }

        public void SetUnselected()
        {
            headerHighlight.ClearState();
            headerBkgHighlight.ClearState();
        }

        public void Show()
        {
            gameObject.SetActiveLazy(true);
        }

        public void Hide()
        {
            gameObject.SetActiveLazy(false);
        }

        public void SetArticle(Shopping.TaskForceArticleInstance regimentItem)
        {
            tfArticleInst = regimentItem;
        }
    }
}
