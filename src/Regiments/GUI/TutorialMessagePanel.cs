/*
 * Scene singleton panel for tutorial messages. SetText fades it in and sizes the text box by
 * message length, and SetButton and SetHint reveal the proceed button and the condition hint.
 * FadeOut or Hide fade it out and drop every button listener. Start hides it instantly so it
 * begins invisible.
 */
using meldefen.Fadeables;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI
{
    public class TutorialMessagePanel : MonoBehaviour
    {
        [SerializeField]
        IndependentFadeableCanvasGroup ifcg;
        [SerializeField]
        TextMeshProUGUI text;

        [SerializeField]
        RectTransform textTr;
        [SerializeField]
        Button proceedButton;
        [SerializeField]
        TextMeshProUGUI conditionHint;

        static SceneSingletonAccessor<TutorialMessagePanel> ia = new SceneSingletonAccessor<TutorialMessagePanel>(false);
        public static TutorialMessagePanel active => ia.instance;

        void Start()
        {
            Hide(0f);
        }

        public void SetText(string msg)
        {
            ifcg.FadeIn(0.15f);
            text.gameObject.SetActive(true);
            text.text = msg;
            float newWidth = SelectWidth(msg);
            textTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, newWidth);
        }
        public void SetButton(UnityAction buttonClickHandler)
        {
            proceedButton.gameObject.SetActive(true);
            // Listeners accumulate across calls; only FadeOut and Hide remove them.
            proceedButton.onClick.AddListener(buttonClickHandler);
        }
        public void SetHint(string hint)
        {
            conditionHint.gameObject.SetActive(true);
            conditionHint.text = hint;
        }

        /// <summary>
        /// FadeOut removes the button but leaves the text and hint active during the fade, whereas
        /// Hide deactivates all three elements.
        /// </summary>
        public void FadeOut(float time = 0.15f)
        {
            ifcg.FadeOut(time);
            proceedButton.gameObject.SetActive(false);
            proceedButton.onClick.RemoveAllListeners();
        }

        public void Hide(float time = 0.15f)
        {
            ifcg.FadeOut(time);
            ActivateElements(false,false,false);
            proceedButton.onClick.RemoveAllListeners();
        }

        void ActivateElements(bool showText, bool showButton, bool showHint)
        {
            text.gameObject.SetActive(showText);
            proceedButton.gameObject.SetActive(showButton);
            conditionHint.gameObject.SetActive(showHint);
        }

        float SelectWidth(string text)
        {
            // Width steps by character count: under 100 gives 420, under 300 gives 600, and
            // anything longer gives 800; a 150-character message gets 600.
            int charCount = text.Length;
            if (charCount < 100)
                return 420f;
            else if (charCount < 300)
                return 600f;

            return 800f;
        }
    }
}
