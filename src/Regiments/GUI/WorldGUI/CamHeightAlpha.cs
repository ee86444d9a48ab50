/*
 * Fades a canvas group in as the camera rises above the terrain, and when a fader is assigned,
 * caps the result by the fader's progress.
 */
using meldefen.Fadeables;
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class CamHeightAlpha : WorldUIModuleBase
    {
        public CanvasGroup canvasGroup;
        public FaderBase optionalFader;

        bool hasFader;
        void OnEnable()
        {
            hasFader = optionalFader != null;
        }

        void Update()
        {
            var h = Mathf.Max(0, cameraTransform.position.y - MapHeightQueries.GetCoarseHeightAt(cameraTransform.position));

            // Mathf.InverseLerp already clamps: alpha is 0 at 50 units above ground or lower, 0.5
            // at 100, and 1 at 150 or higher.
            var v = Mathf.Clamp(Mathf.InverseLerp(50, 150, h), 0, 1);

            canvasGroup.alpha = hasFader ? Mathf.Min(optionalFader.fadeT, v) : v;

        }
    }
}
