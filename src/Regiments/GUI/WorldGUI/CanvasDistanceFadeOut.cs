/*
 * Applies the alpha computed by DistanceFadeOutBase to a canvas group, after the base has updated
 * it each frame.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class CanvasDistanceFadeOut : DistanceFadeOutBase
    {
        public CanvasGroup cGroup;

        protected override void Update()
        {
            base.Update();
            cGroup.alpha = alpha;
        }
    }
}
