/*
 * Text variant of the highlight. It also dims dependent text whose pointer controller is not
 * interactable, both on each colour change and by polling.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

namespace meldefen.Regiments.GUI
{
    public class TextHighlight : HighlightBase, IPointerEnterHandler, IPointerExitHandler
    {
        // Fields
        public TextMeshProUGUI text;

        // Methods
        private void OnValidate()
        {
            if (!Application.isEditor || Application.isPlaying) return;
            {
                if (text == null)
                    text = GetComponent<TextMeshProUGUI>();
            }
        }

        private void Awake()
        {
            // Expects text to be assigned; the authored colour becomes bkpColor before the base
            // OnEnable resets to idle.
            bkpColor = text.color;
            text.color = idleColor;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!isIndependent)
            {
                StartCoroutine(InteractabilityUpdate());
            }
        }

        protected override void PointerEnteredHandler(PointerEventData eventData)
        {
            text.color = highlightColor;
            UpdateAlpha();
        }

        protected override void PointerExitedHandler(PointerEventData eventData)
        {
            text.color = idleColor;
            UpdateAlpha();
        }

        private IEnumerator InteractabilityUpdate()
        {
            // After one frame, polls at an interval drawn once from 0.1 to 0.15 s of unscaled
            // time, which keeps running at time scale zero.
            yield return null;

            WaitForSecondsRealtime wfs = new WaitForSecondsRealtime(Random.Range(0.1f, 0.15f));

            while (true)
            {
                UpdateAlpha();
                yield return wfs;
            }
        }

        private void UpdateAlpha()
        {
            if (!isIndependent && pointerEvents != null)
            {
                // Alpha is set to 1 or 0.2. Setting a colour in the handlers resets alpha, so each
                // handler reapplies it afterwards.
                text.color = text.color._SwitchAlpha(pointerEvents.isInteractable ? 1f : 0.2f);
            }
        }
    }
}
