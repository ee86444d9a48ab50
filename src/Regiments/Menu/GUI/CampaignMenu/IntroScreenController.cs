/*
 * Plays an intro sequence that reveals a chain of pips one at a time and draws lines between them.
 * Awake pairs each line with its UILineFader. StartShow restarts the Show coroutine, which labels
 * and hides every pip, shows the first, then queues each later pip. Each queued pip waits for a
 * click or for pipQueueTime to run out before the sequence moves on. After the last pip, ColorFade
 * tints the main image, and isDone tells outside code the sequence has ended. All timing uses
 * unscaled time, so it runs even when Time.timeScale is 0.
 */
using System.Collections;
using System.Collections.Generic;
using meldefen.Fadeables;
using meldefen.Regiments.GUI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;


namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class IntroScreenController : MonoBehaviour
    {
        public List<string> locIds;
        public List<IntroScreenPip> pips;
        public List<UILineConnector_Reg> lines;
        /// <summary>
        /// faders[i] belongs to lines[i], and ConnectUpTo relies on the same index for both.
        /// </summary>
        private List<UILineFader> faders;

        public float pipQueueTime = 4f;

        public Image mainImage;
        public Image copyImage;
        public Image colorOverlay;
        public Color showColor;
        public Color fadeColor;
        public IndependentFadeableCanvasGroup screenIfcg;

        public bool isDone;



        private void Awake()
        {
            faders = new List<UILineFader>();
            foreach (UILineConnector_Reg line in lines)
            {
                line.gameObject.SetActive(true);
                line.Clear();
                UILineFader fader = line.GetComponent<UILineFader>();
                // Every line must carry a UILineFader, and Awake throws if one is missing.
                if (fader == null)
                {  throw new System.Exception();  }
                faders.Add(fader);
            }
        }

        public void StartShow()
        {
            isDone = false;
            screenIfcg.FadeIn(0.33f);
            // Stops any running sequence first, so a second StartShow never leaves two Show loops
            // driving the same pips.
            StopAllCoroutines();
            StartCoroutine(Show());
        }
        public void Hide()
        {
            StopAllCoroutines();
            isDone = true;
            screenIfcg.FadeOut(0.15f);
        }

        /// <summary>
        /// Holds showColor for 2 s, then blends to fadeColor over 3 s. For example, after 1.5 s of
        /// blending the colour is halfway between the two.
        /// </summary>
        private IEnumerator ColorFade()
        {
            mainImage.color = showColor;

            yield return new WaitForSecondsRealtime(2f);

            float time = 0;
            float fadePeriod = 3f;

            while (time < fadePeriod)
            {
                time += Time.unscaledDeltaTime; 
                mainImage.color = Color.Lerp(showColor, fadeColor, time / fadePeriod);
                yield return null;
            }

        }

        /// <summary>
        /// Expects locIds to have at least pips.Count entries and lines at least pips.Count - 1. It
        /// also needs at least one pip, because pips[0] is shown unconditionally.
        /// </summary>
        private IEnumerator Show()
        {
            ClearLines();
            mainImage.color = showColor;

            for (int index = 0; index < pips.Count; index++)
            {
                pips[index].Hide();
                pips[index].text.SetID(locIds[index]);
            }

            pips[0].Show();
            for (int index = 1; index < pips.Count; index++)
            {
                float timeLeft = pipQueueTime;
                pips[index].Queue();
                ConnectUpTo(index);


                // With pipQueueTime 4 and four pips, the sequence finishes after at most about 12
                // s if nothing is clicked. Clicking a pip sets its isDone and ends that wait
                // early.
                while (!pips[index].isDone && timeLeft > 0)
                {
                    yield return null;
                    timeLeft -= Time.unscaledDeltaTime;
                }
                pips[index].Show();
            }
            StartCoroutine(ColorFade());
            // isDone is set as soon as the last pip is shown, while ColorFade is still running.
            isDone = true;
        }
        private void ConnectUpTo(int index)
        {
            ClearLines();
            for (int i = 0; i < index; i++)
            {
                UILineConnector_Reg line = lines[i];
                line.SetTransforms(new RectTransform[] { pips[i].connectionTr, pips[i + 1].connectionTr });
                faders[i].FadeIn(0.5f);
            }
        }
        private void ClearLines()
        {   faders.ForEach(l => l.FadeOut(0.25f));   }

        /// <summary>
        /// Sends every pip's anchor to the first line, so it needs at least two pips and one line.
        /// </summary>
        private void DebugConnections()
        {
            if (pips.Count < 2 || lines.Count == 0)
            {   return;   }
            lines[0].SetTransforms(pips.Select(p => p.connectionTr).ToArray());
        }

    }
}
