/*
 * Each frame the attack action's enter condition holds, it draws arrows from up to 24 selected
 * platoons to the enemy platoon under the cursor, coloured by whether each has line of sight. It
 * also fades in the target marker and shows the attack tooltip; otherwise all of it fades out.
 * Start clones refLine into the pool that Update uses.
 */
using meldefen.Fadeables;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.UserActions;
using meldefen.Regiments.GUI.Tooltips;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.WorldGUI
{
	public class AttackUserActionVisuals : MonoBehaviour
	{
		public ArrowRenderer refLine;
		public Image point;
		public IndependentFadeableCanvasGroup ifcg;

		protected List<ArrowRenderer> lines;
		protected List<ArrowRendererFader> faders;

		public Gradient hasLOSGradient;
		public Gradient noLOSGradient;

		public float fadeTime = 0.15f;

		const int maxLineCount = 24;

		void Start()
		{
			lines = new List<ArrowRenderer>();
			faders = new List<ArrowRendererFader>();
			// Pool of 24 clones of refLine, each with its fader forced off.
			for (int i = 0; i < maxLineCount; i++)
			{
				var line = WPUtils.Instantiate(refLine.gameObject, transform, false).GetComponent<ArrowRenderer>();
				var fader = line.gameObject.GetComponent<ArrowRendererFader>();
				lines.Add(line);
				faders.Add(fader);
				fader.ForceSwitch(false);
			}

			ifcg.ForceSwitch(false);
			point.color = hasLOSGradient.Evaluate(1.0f);
		}

		void Update()
		{
			if (AttackUserAction.instance.EnterCondition())
			{
				var selPlatoons = GameQueries.activePlayer.selection.list;
				// Every line fades out first; only the ones redrawn below fade back in, so lines
				// left over from a larger selection fade away.
				HideAll();
				PlatoonCore targetPlt = CursorData.active.enemyPlatoon;
				Vector3 targetPos = CursorData.active.enemyPlatoon.GetPosition();
				// Selections above 24 platoons get arrows only for the first 24.
				for (int i = 0, imax = Mathf.Min(selPlatoons.Count, maxLineCount);
					i < imax; i++)
				{
					bool los = selPlatoons[i].vision.HasLOS(targetPlt);

					faders[i].FadeIn(fadeTime);
					lines[i].gradient = los ? hasLOSGradient : noLOSGradient;
					var selPltPos = selPlatoons[i].GetPosition();
					// The arrow's end is moved from the target toward the platoon by the arrow's
					// startCapLength.
					lines[i].Draw(selPltPos, Vector3.MoveTowards(targetPos, selPltPos, lines[i].startCapLength));
				}

				point.transform.position = targetPos;
				ifcg.FadeIn(fadeTime);
				AttackInfoTooltip.instance.Show(targetPlt);
			}
			else
			{
				ifcg.FadeOut(fadeTime);
				HideAll();
				AttackInfoTooltip.instance.Hide();
			}
		}

		void HideAll()
		{
			for (int i = 0; i < maxLineCount; i++)
			{
				faders[i].FadeOut(fadeTime);
				// Colours are refreshed on every pooled line, drawn or not.
				lines[i].UpdateColors();
			}
		}
	}
}
