/*
 * Loading screen. Show writes the map name, enlarged, above the game mode name, fades in the
 * background and then the content, and starts at step 0. DisplayProgress updates the text and bar
 * for steps 0 to 6, and Hide clears the text and fades both groups out.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using meldefen.Fadeables;
using meldefen.Localization;

namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
	public class LoadProgressController : MonoBehaviour
	{
		private static SingletonAccessor<LoadProgressController> ia = new SingletonAccessor<LoadProgressController>();
		public static LoadProgressController active => ia.instance;

		public TextMeshProUGUI mapDescText;
		public TextMeshProUGUI loadingText;
		public Image progressBar;

		public IndependentFadeableCanvasGroup fcg;
		public IndependentFadeableCanvasGroup bkgIfcg;

		public const float fadeTime = 0.25f;

		public void DisplayProgress(int step)
		{
			loadingText.text = GetLoadText(step);
			progressBar.fillAmount = GetFill(step);
		}

		public void Show(string mapName, string gameModeName)
		{
			// The map name is drawn at 1.25 times the text's font size.
			var size = mapDescText.fontSize * 1.25f;
			mapDescText.text = mapName.TagSize(size) + "\n" + gameModeName;
			bkgIfcg.FadeIn(fadeTime*0.5f);
			fcg.FadeIn_Delayed(fadeTime*0.6f, fadeTime);
			loadingText.text = GetLoadText(0);
			progressBar.fillAmount = GetFill(0);
		}
	
		public void Hide()
		{
			mapDescText.text = "";
			fcg.FadeOut(fadeTime);
			bkgIfcg.FadeOut(fadeTime);
		}

		/// <summary>
		/// Steps 0 to 6 map to LS_Progress_1 to LS_Progress_7. Any other step throws, unless the
		/// numeric override is on, in which case the raw number is shown.
		/// </summary>
		private string GetLoadText(int step)
		{
			if (GLOBALOVERRIDES.DISPLAY_NUMERICAL_PROGRESS_STEPS)
				return step.ToString();

			switch(step)
			{
			case 0:
				return LocalizationManager.GetString("LS_Progress_1");
			case 1:
				return LocalizationManager.GetString("LS_Progress_2");
			case 2:
				return LocalizationManager.GetString("LS_Progress_3");
			case 3:
				return LocalizationManager.GetString("LS_Progress_4");
			case 4:
				return LocalizationManager.GetString("LS_Progress_5");
			case 5:
				return LocalizationManager.GetString("LS_Progress_6");
			case 6:
				return LocalizationManager.GetString("LS_Progress_7");
			default:
				throw new ArgumentException("Unhandled progress value");
			}
		}

		private float GetFill(int step)
		{
			// Step 6 fills the bar completely; for example, step 3 gives 0.5.
			return step / 6.0f;
		}
	}

}
