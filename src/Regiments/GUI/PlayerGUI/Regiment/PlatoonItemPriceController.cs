/*
 * Shows either a price or a countdown in one text field, and rewrites the text only when the shown
 * value changes. showingPrice records which of the two is on screen. Show and Hide switch the text
 * and its background together.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    public class PlatoonItemPriceController : MonoBehaviour
    {
        public TextMeshProUGUI  text;

        public Image            background;

        //---

        bool    showingPrice;
        int     curPrice;
        float   curTime;

        //---

        public void SetPrice(int price)
        {
            if (showingPrice && curPrice == price) return;

            curPrice        = price;
            text.text       = curPrice.ToString();
            showingPrice    = true;
        }

        public void SetTimer(float time)
        {
            // Rounding to whole seconds makes 12.3 and 11.8 both show as 12. As a result, the
            // timer text is rebuilt at most about once a second.
            time = Mathf.Round(time);

            if (!showingPrice && curTime == time) return;

            curTime         = time;
            text.text       = TimerManager.TimeToString(curTime);
            showingPrice    = false;
        }

        //---

        public void Show()
        {
            text.enabled = true;
            background.enabled = true;
        }
        
        public void Hide()
        {
            text.enabled = false;
            background.enabled = false;
        }
    }
}
