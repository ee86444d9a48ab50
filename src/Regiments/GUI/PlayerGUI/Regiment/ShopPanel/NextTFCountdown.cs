/*
 * Shows the status of the active player's task force shop. When a task force is available and a
 * slot is free, it shows a blinking "select a new task force" prompt over a blinking background.
 * Otherwise, while the shop has an availability timer, it shows the time left until the next one.
 * Start caches the shop and creates two 2-second colour animators and the localized strings.
 * Update reads the animators' current colours every frame.
 */
using meldefen.Localization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment.ShopPanel
{
    public class NextTFCountdown : MonoBehaviour
    {
        public TextMeshProUGUI labelText;
        public TextMeshProUGUI countdownText;

        Commanders.TaskForceShop regShop;

        public Color blinkFrom;
        public Color blinkTo;

        ColorCurveAnimator colorAnim;

        L10NString selectStr;
        L10NString newTFStr;

        void Start()
        {
            regShop = GameQueries.activePlayer.tfShop;
            colorAnim = new ColorCurveAnimator(blinkFrom, blinkTo, 2f, false);
            bkgColorAnim = new ColorCurveAnimator(bkgBlinkFrom, bkgBlinkTo, 2f, false);
            selectStr = new L10NString("LS_SelectNewTF");
            newTFStr = new L10NString("LS_NewTFIn");
        }

        #region Background blink transition        

        public Image blinkBkg;

        public Color bkgBlinkFrom;
        public Color bkgBlinkTo;

        ColorCurveAnimator bkgColorAnim;

        #endregion


        void Update()
        {
            // Checked every frame, so the display switches as soon as the shop's articles or slots
            // change.
            bool tfIsAvailable = regShop.taskForceArticles.Exists(rai => rai.IsRegimentAvailableFor(GameQueries.activePlayer));
            bool hasFreeSlots = regShop.areFreeSlotsAvailable;

            if (tfIsAvailable && hasFreeSlots)
            {
                labelText.text = selectStr.locStr;
                countdownText.text = "";

                labelText.color = colorAnim.currentColor;
                countdownText.color = colorAnim.currentColor;

                // Label, countdown and background all take their colour from the animators while
                // the prompt is up.
                blinkBkg.color = bkgColorAnim.currentColor;
            }
            else //Cooldown period
            {
                // With no timer, both texts are blank during the cooldown.
                labelText.text = regShop.availTimer == null ? "" : newTFStr.locStr;
                countdownText.text = regShop.availTimer == null ? "" : regShop.availTimer.GetTimeLeft_MinSecString();
                
                // Cooldown text uses the fixed start colour instead of the animation, and the
                // background becomes fully transparent.
                labelText.color = blinkFrom;
                countdownText.color = blinkFrom;

                blinkBkg.color = Color.clear;
            }            
        }

        private void OnDestroy()
        {
            colorAnim.OnDestroy();
        }
    }
}
