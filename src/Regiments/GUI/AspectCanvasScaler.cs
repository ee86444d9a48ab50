/*
 * Picks how the canvas scaler matches screen size from the aspect ratio in SettingsManager, and
 * re-checks it every frame during play.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI
{
	[RequireComponent(typeof(CanvasScaler))]
	public class AspectCanvasScaler : MonoBehaviour
	{   
		// Fields
   		private CanvasScaler canvasScaler;

		// Methods
		private void Start()
		{
			canvasScaler = GetComponent<CanvasScaler>();
		}

		private void Update()
		{
			if (!Application.isPlaying)
				return;

            // Below 1.4 the scaler matches width (0); at 1.4 or above it matches height (1).
            if(SettingsManager.ASPECT_WIDTH_RATIO < 1.4f)
            {
                canvasScaler.matchWidthOrHeight = 0f;
            }
            else
            {
                canvasScaler.matchWidthOrHeight = 1f;
            }
		}
	}
}
