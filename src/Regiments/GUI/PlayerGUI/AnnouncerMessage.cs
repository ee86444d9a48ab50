/*
 * Shows one announcer line. Init starts a real-time timer, colours the text and passes the
 * localisation keys to the replacer. Update then fades the canvas group each frame and destroys
 * the object when the timer ends.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldefen.Localization;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class AnnouncerMessage : MonoBehaviour
    {
        public CanvasGroup cg;
        public TextMeshProUGUI text;
        public L10NTextReplacer locTR;

        const float nonFadeTime = 6f;
        const float fadeTime = 10f;
        
        MBTimer timer;
        
        public void Init(Color color, params string[] items)
        {
            timer = TimerManager.active.GetRTTimer(nonFadeTime + fadeTime);
            text.color = color;
            locTR.SetID(items);
        }
        
        private void Update()
        {
            
            if(timer.timeLeft >= nonFadeTime)
            {
                cg.alpha = 1;
            }
            else
            {
                // With the 16 s timer, alpha stays 1 until 5 s remain, then falls linearly to 0;
                // at 2.5 s left it is 0.5. Lerp clamps the 5 to 6 s range to 1.
                cg.alpha = Mathf.Lerp(0, 1, timer.timeLeft / (nonFadeTime - 1) );
            }

            if (timer.isDone)
            {
                Destroy(gameObject);
            }
        }

    }
    
    
}
