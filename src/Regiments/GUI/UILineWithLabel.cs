/*
 * Pairs a line with a text label. Show moves both into place, turns the label on and fades the
 * line in over fadeTime, while Hide fades the line out and disables the label at once. SetLabel
 * only changes the text.
 */
using meldefen.Fadeables;
using TMPro;
using UnityEngine;

namespace meldefen.Regiments.GUI
{
    public class UILineWithLabel : MonoBehaviour
    {
        public TextMeshProUGUI label;
        public LineRenderer lineR;
        public LineFader fader;
        public float fadeTime = 0.5f;

        public void SetLabel(string text)
        {
            label.text = text;
        }

        public void Show(Vector3 position, Vector3 labelPos, Quaternion labelRot)
        {
            label.enabled = true;
            lineR.transform.position = position;
            label.transform.position = labelPos;
            label.transform.rotation = labelRot;
            fader.FadeIn(fadeTime);
        }

        public void Hide()
        {
            fader.FadeOut(fadeTime);
            label.enabled = false;
        }
    }
}
