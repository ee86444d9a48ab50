/*
 * Folds the post-battle panel down to its header and unfolds it again. Start records the unfolded
 * offset and heights, and ClickHandler starts the matching coroutine. The Animation state blocks
 * clicks while a coroutine runs. Folding also calls the camera control input lock with true and
 * hides the scroll view; unfolding calls it with false and shows the scroll view again.
 */
using System.Collections;
using meldefen.Regiments.Cameras;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class PostBattleFoldButton : ButtonBase
    {
        private enum eState
        {
            Unfolded,
            Animation,
            Folded
        }

        [SerializeField]
        protected RectTransform headerTransform;
        [SerializeField]
        protected RectTransform panelTransform;
        [SerializeField]
        protected GameObject scrollView;

        eState state;
        float unfoldedYOffset;
        float headerHeight;
        float panelHeight;

        void Start()
        {
            state = eState.Unfolded;
            // These values are read once, so the layout must be unfolded when Start runs.
            unfoldedYOffset = panelTransform.anchoredPosition.y;
            headerHeight = headerTransform.sizeDelta.y;
            panelHeight = panelTransform.sizeDelta.y;
        }
        
        protected override void ClickHandler()
        {
            if (state == eState.Animation)
            {
                return;
            }
            if (state == eState.Folded)
            {
                StartCoroutine(UnfoldCoroutine());
            } 
            else if (state == eState.Unfolded)
            {
                StartCoroutine(FoldCoroutine());
            }

        }

        IEnumerator FoldCoroutine()
        {
            var yOffset = unfoldedYOffset;
            var height = panelHeight;
            float elapsed = 0f;
            state = eState.Animation;
            while (true)
            {
                // Unscaled time lets the animation run while the time scale is zero.
                elapsed += Time.unscaledDeltaTime;
                // Each frame lerps from the current value rather than the start value, with a
                // factor of elapsed/0.5. This eases out and reaches the target once 0.5 s have
                // passed; at 0.25 s the factor is 0.5.
                yOffset = Mathf.Lerp(yOffset, 0, elapsed / 0.5f);
                height = Mathf.Lerp(height, headerHeight, elapsed/ 0.5f);
                if (FloatExtensions.Approximately(yOffset, 0) && FloatExtensions.Approximately(height, headerHeight))
                {
                    break;
                }
                panelTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, yOffset, height);
                yield return null;
            }
            
            CameraControlManager.active.ApplyCameraControlInputLock(true);
            scrollView.SetActive(false);
            state = eState.Folded;
        }

        IEnumerator UnfoldCoroutine()
        {
            var yOffset = 0f;
            var height = headerHeight;
            float elapsed = 0f;
            state = eState.Animation;
            while (true)
            {
                elapsed += Time.unscaledDeltaTime;

                yOffset = Mathf.Lerp(yOffset, unfoldedYOffset, elapsed / 0.5f);
                height = Mathf.Lerp(height, panelHeight, elapsed/ 0.5f);
                if (FloatExtensions.Approximately(yOffset, unfoldedYOffset) && FloatExtensions.Approximately(height, panelHeight))
                {
                    break;
                }

                // Unfolding anchors to the top edge with the negated offset, while folding anchors
                // to the bottom edge.
                panelTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, -yOffset, height);
                yield return null;
            }

            CameraControlManager.active.ApplyCameraControlInputLock(false);                
            scrollView.SetActive(true);
            state = eState.Unfolded;

        }

        
        
    }   
}
