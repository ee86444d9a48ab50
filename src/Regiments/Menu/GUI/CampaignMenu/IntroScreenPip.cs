/*
 * Drives one intro pip through three visual states that IntroScreenController switches between.
 * Hide leaves it inert with idle sprites and both groups faded out. Queue makes it clickable,
 * spinning and pinging with active sprites, but keeps its text hidden. Show, reached by a click or
 * by the controller's timeout, shows the text, locks the button and sets isDone, which the
 * controller polls.
 */
using System.Collections;
using System.Collections.Generic;
using meldefen.Fadeables;
using meldefen.Localization;
using meldefen.Regiments.GUI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class IntroScreenPip : MonoBehaviour
    {

        public L10NTextReplacer text;
        public Button button;
        public RectTransform connectionTr;
        public UIRotator rotator;
        public UIPinger_Expand pinger;
        public Image icon;
        public Image shadow;
        public Image shadow2;

        public IndependentFadeableCanvasGroup fullIFCG;
        public IndependentFadeableCanvasGroup textIFCG;

        [Space(10)]
        public Sprite activeSprite;
        [Space(10)]
        public Sprite idleSprite;
        
        /// <summary>
        /// Set by Show and cleared by Queue; Hide leaves it unchanged.
        /// </summary>
        public bool isDone;



        private void OnEnable()
        {
            button.onClick.AddListener(ClickHandler);
            // Each enable starts the pip in the hidden state.
            Hide();
        }
        private void OnDisable()
        {
            button.onClick.RemoveListener(ClickHandler);
        }

        private void ClickHandler()
        {   Show();   }

        public void Show()
        {
            isDone = true;
            // Disabling the button stops a second click after the pip is revealed.
            button.interactable = false;
            rotator.enabled = false;
            pinger.Hide();

            icon.sprite = idleSprite;
            shadow.sprite = idleSprite;
            shadow2.sprite = idleSprite;

            fullIFCG.FadeIn(0.5f);
            textIFCG.FadeIn(0.5f);
        }

        public  void Queue()
        {
            isDone = false;
            button.interactable = true;
            rotator.enabled = true;
            pinger.Show(0.5f);

            icon.sprite = activeSprite;
            shadow.sprite = activeSprite;
            shadow2.sprite = activeSprite;

            // Only the outer group fades in, so the label stays hidden until Show.
            fullIFCG.FadeIn(0.5f);
        }

        public void Hide()
        {
            button.interactable = false;
            rotator.enabled = false;
            pinger.Hide();

            icon.sprite = idleSprite;
            shadow.sprite = idleSprite;
            shadow2.sprite = idleSprite;

            fullIFCG.FadeOut(0.15f);
            textIFCG.FadeOut(0.15f);
        }

        /// <summary>
        /// Writes the localized text straight into the text field without going through SetID.
        /// </summary>
        public void Debug_SetText(string locID)
        {   text.text.text = LocalizationManager.GetString(locID);   }
    }
}
