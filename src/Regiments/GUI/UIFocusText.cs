/*
 * Shows a text panel next to or inside a screen rectangle, with an optional proceed button and
 * hint. The SetText overloads all lead into the one taking a position. A rect plus a side yields
 * an edge point, and the side picks the pivot so the box grows away from that point. The message
 * length picks a width. SetButton and SetHint add to what SetText shows, and Hide fades everything
 * out and clears the button listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using meldefen.Fadeables;

namespace meldefen.Regiments.GUI
{
    public class UIFocusText : MonoBehaviour
    {
        // Fields
        [SerializeField]
        private IndependentFadeableCanvasGroup ifcg;
        [SerializeField]
        private TextMeshProUGUI text;
        [SerializeField]
        private RectTransform textTr;
        [SerializeField]
        private Button proceedButton;
        [SerializeField]
        private TextMeshProUGUI conditionHint;

        // Methods
        public void SetText(string msg, Vector2 position, eFocusDisplaySide dispSide)
        {
            ifcg.FadeIn(0.5f);
            text.gameObject.SetActive(true);
            text.text = msg;
            // The pivot is set first because position places the pivot point; changing the pivot
            // afterwards would shift the box away from the point.
            textTr.pivot = SelectPivot(dispSide);
            textTr.position = position;

            float width = SelectWidth(msg);
            textTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        }

        public void SetText(string msg)
        {
            // Without a rect, the message sits above the RegimentsPanel focus marker.
            Rect rect = UIFocusMarkerManager.GetScreenRect(eFocusMarkers.RegimentsPanel);

            SetText(rect, msg, eFocusDisplaySide.Up);
        }

        public void SetText(Rect rect, string msg, eFocusDisplaySide dispSide)
        {
            Vector2 pos = SelectPosition(rect, dispSide);

            SetText(msg, pos, dispSide);
        }

        public void SetButton(UnityAction buttonClickHandler)
        {
            proceedButton.gameObject.SetActive(true);
            // Listeners accumulate until Hide removes them, so two calls without Hide run both
            // handlers on click.
            proceedButton.onClick.AddListener(buttonClickHandler);
        }

        public void SetHint(string hint)
        {
            conditionHint.gameObject.SetActive(true);
            conditionHint.text = hint;
        }

        public void Hide(float time = 0.5f)
        {
            ifcg.FadeOut(time);
            // SetText never hides the button or hint, so they stay on from earlier calls until
            // this point.
            ActivateElements(false, false, false);
            proceedButton.onClick.RemoveAllListeners();
        }

        private void ActivateElements(bool showText, bool showButton, bool showHint)
        {
            text.gameObject.SetActive(showText);
            proceedButton.gameObject.SetActive(showButton);
            conditionHint.gameObject.SetActive(showHint);
        }

        private Vector2 SelectPivot(eFocusDisplaySide dispSide)
        {
            switch (dispSide)
            {
                case eFocusDisplaySide.Center:
                    return new Vector2(0.5f, 0.5f);
                case eFocusDisplaySide.Left:
                    // Left puts the box's right edge on the point, so the box extends left of the
                    // rect. InsideLeft puts its left edge on the rect's left side, so the box
                    // extends into the rect.
                    return new Vector2(1f, 0.5f);
                case eFocusDisplaySide.Right:
                    return new Vector2(0f, 0.5f);
                case eFocusDisplaySide.Up:
                    return new Vector2(0.5f, 0f);
                case eFocusDisplaySide.Down:
                    return new Vector2(0.5f, 1f);
                case eFocusDisplaySide.InsideLeft:
                    return new Vector2(0f, 0.5f);
                default:
                    throw new UnityException("Unhandled eDisplaySide");
            }
        }

        private Vector2 SelectPosition(Rect rect, eFocusDisplaySide dispSide)
        {
            Vector2 center = rect.center;
            float halfWidth = rect.width / 2;
            float halfHeight = rect.height / 2;

            // Example: for a rect with centre (500, 300) and size 200×100, Up gives (500, 350) and
            // Left gives (400, 300).
            switch (dispSide)
            {
                case eFocusDisplaySide.Center:
                    return new Vector2(center.x, center.y);
                case eFocusDisplaySide.Left:
                    return new Vector2(center.x - halfWidth, center.y);
                case eFocusDisplaySide.Right:
                    return new Vector2(center.x + halfWidth, center.y);
                case eFocusDisplaySide.Up:
                    return new Vector2(center.x, center.y + halfHeight);
                case eFocusDisplaySide.Down:
                    return new Vector2(center.x, center.y - halfHeight);
                case eFocusDisplaySide.InsideLeft:
                    return new Vector2(center.x - halfWidth, center.y);
                default:
                    throw new UnityException("Unhandled eDisplaySide");
            }
        }

        private float SelectWidth(string text)
        {
            // Fewer than 100 characters gives 420, 100 to 299 gives 600, and more gives 800; a
            // 150-character message gets 600.
            int count = text.Length;

            if (count < 100)
                return 420;
            if (count < 300)
                return 600;
            else
                return 800;
        }
    }
}
