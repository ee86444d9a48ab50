/*
 * Start and end markers plus two arrows for the LOS tool, reached through a scene singleton.
 * RedrawLines splits the sight line when the cast yields an endpoint. The valid arrow runs from
 * the origin to that endpoint and the invalid arrow from it to the target, marked by two markers.
 * Otherwise one full valid arrow and a single end marker are shown.
 */
using System.Collections.Generic;
using meldefen.Fadeables;
using meldefen.Regiments.Vision;
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
	public class LOSToolVisuals : MonoBehaviour
	{
		public GameObject startPoint;
		public GameObject endPoint;

		public GameObject endPointInv1;
		public GameObject endPointInv2;

		public ArrowRenderer validLine;
		public ArrowRenderer invalidLine;

		public float fadeTime = 0.3f;

		public List<FaderBase> faders;

		public static LOSToolVisuals active { get { return ia.instance; } }

		private static SceneSingletonAccessor<LOSToolVisuals> ia = new SceneSingletonAccessor<LOSToolVisuals>(false);

		public void Show(Vector3 fromPos)
		{
			startPoint.SetActive(true);
			startPoint.transform.position = fromPos;

			faders.ForEach(f => f.FadeIn(fadeTime));
		}

		public void Hide()
		{
			startPoint.SetActive(false);
			endPoint.SetActive(false);
			endPointInv1.SetActive(false);
			endPointInv2.SetActive(false);

			faders.ForEach(f => f.FadeOut(fadeTime));
		}

		public void RedrawLines(LOSCastResult losCast)
		{
			// An endpoint here is where the cast reports sight stopping short of the target.
			if(LOSCastUtils.TryFindEndpoint(losCast, out Vector3 endpoint))
			{
				endPoint.SetActive(false);
				endPointInv1.SetActive(true);
				endPointInv2.SetActive(true);

				endPointInv1.transform.position = endpoint;
				endPointInv2.transform.position = losCast.to;

				validLine.Draw(losCast.from, endpoint);
				invalidLine.Draw(endpoint, losCast.to);
			}
			else
			{
				endPoint.SetActive(true);
				endPointInv1.SetActive(false);
				endPointInv2.SetActive(false);

				endPoint.transform.position = losCast.to;

				validLine.Draw(losCast.from, losCast.to);
				// Zero-length draw at the origin leaves the invalid arrow enabled but shows
				// nothing.
				invalidLine.Draw(losCast.from, losCast.from);
			}
		}
	}
}
