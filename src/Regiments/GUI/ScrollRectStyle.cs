/*
 * Style asset for scroll rects: applies sprites, colours, a fixed tint block and a thickness to
 * the vertical and horizontal scrollbars of a ScrollRect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI
{
    [CreateAssetMenu(menuName = "UI/Styles/ScrollRectStyle")]
    public class ScrollRectStyle : ScriptableObject
    {
        // Fields
        public float width = 12f;
        public Sprite bkgSprite;
        public Sprite handleSprite;
        public Color bkgColor;
        public Color handleColor;

        // Methods
        public void ApplyTo(ScrollRect scrollRect)
        {
            if (scrollRect.verticalScrollbar != null)
            {
                ApplyTo(scrollRect.verticalScrollbar);
            }
            if (scrollRect.horizontalScrollbar != null)
            {
                ApplyTo(scrollRect.horizontalScrollbar);
            }
        }

        public void ApplyTo(Scrollbar scrollBar)
        {
            // The track Image sits on the scrollbar object itself; the handle is the scrollbar's
            // targetGraphic and is expected to be an Image.
            Image bkgImg = scrollBar.GetComponent<Image>();
            bkgImg.sprite = bkgSprite;
            bkgImg.color = bkgColor;

            Image handleImg = scrollBar.targetGraphic as Image;
            handleImg.sprite = handleSprite;
            handleImg.color = handleColor;

            // ColorBlock, base should be white
            ColorBlock colBlock = scrollBar.colors;
            // The tint multiplies the handle colour set above, so handleColor (1, 0.5, 0, 1) shows
            // normally as (0.9, 0.45, 0, 0.9), because white times 0.9 scales alpha too.
            colBlock.normalColor = Color.white * 0.9f;
            colBlock.highlightedColor = Color.white * 0.9f;
            colBlock.pressedColor = Color.white * 0.75f;
            colBlock.selectedColor = Color.white;
            colBlock.disabledColor = Color.white * 0.33f;
            scrollBar.colors = colBlock;

            // Size depends on axis
            if (scrollBar.direction == Scrollbar.Direction.BottomToTop ||
                scrollBar.direction == Scrollbar.Direction.TopToBottom)
            {
                // width is the thickness across the scroll axis: vertical bars get it as
                // horizontal size, horizontal bars as vertical size.
                scrollBar.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            }
            else
            {
                scrollBar.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, width);
            }
        }
    }
}
