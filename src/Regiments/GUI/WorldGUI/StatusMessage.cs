/*
 * One floating status message. SetMessage sets the localized text and RGB color and fades in over
 * 0.33 s. The message then holds for 1.6 s and fades out over 1.5 s, setting isDone about 3.1 s
 * after the call so the owning list can release it.
 */
#region Using Directives
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using meldefen.Fadeables;
using meldefen.Localization;
#endregion

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class StatusMessage : MonoBehaviour {
		[SerializeField] L10NTextReplacer 				locTR;
		[SerializeField] TextMeshProUGUI 				text;
		[SerializeField] IndependentFadeableCanvasGroup ifcg;

		public bool isDone { get; protected set; }

		void Awake() {
			// Starts hidden, so nothing shows before the first SetMessage.
			ifcg.ForceSwitch(false);
		}

		public void SetMessage(string msg, Sprite sprite, Color color) {
			locTR.SetID(msg);
			text.color = text.color._SwitchRGB(color);
			isDone = false;
			ifcg.FadeIn(0.33f);
			// Restarts the timer when a message is reused, so an earlier fade cannot end the new
			// one.
			StopAllCoroutines();
			StartCoroutine(Fade());
		}

		IEnumerator Fade() {
			yield return new WaitForSeconds(1.6f);
			ifcg.FadeOut(1.5f);
			yield return new WaitForSeconds(1.5f);
			isDone = true;
		}
	}
}
