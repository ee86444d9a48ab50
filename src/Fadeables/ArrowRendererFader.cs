/*
 * Copies the FaderBase fade value into an ArrowRenderer's alphaMult every frame, starting fully
 * visible, and makes the renderer rebuild its colours while a fade is running.
 */
using UnityEngine;

namespace meldefen.Fadeables
{
	public class ArrowRendererFader : FaderBase
	{
		public ArrowRenderer arrowRenderer;

		public void Awake()
		{
            arrowRenderer = GetComponent<ArrowRenderer>();
            fadeT = targetT = 1f;
            arrowRenderer.alphaMult = fadeT;
		}

		void Update()
		{
			UpdateT();

            // alphaMult still holds last frame's fadeT here. The colours are therefore rebuilt on
            // every frame of a fade, including the frame on which it reaches the target.
            if (arrowRenderer.alphaMult != targetT)
            {
                arrowRenderer.alphaMult = fadeT;
                arrowRenderer.UpdateColors();
            }
            arrowRenderer.alphaMult = fadeT;
        }
	}
}
