/*
 * Style asset for TMP dropdowns covering both the closed face and the item template. It styles the
 * face selectable, its label and its image, tints the template background, then styles the
 * template's toggle item, its checkmark and the scroll rect. The lookups pass true so that
 * components under an inactive template are still found.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI
{
    [CreateAssetMenu(menuName = "UI/Styles/DropdownStyle")]
    public class DropdownStyle : ScriptableObject
    {
        [Header("Face Element")]
        public Sprite faceElementSprite;
        public Color faceColor;
        public TMPStyle faceTextStyle;
        public SelectableStyle faceStyle;

        [Header("Template Elements")]
        public Sprite itemElementSprite;
        public Color bkgColor;
        public TMPStyle itemTextStyle;
        public SelectableStyle itemStyle;
        public ScrollRectStyle scrollBarStyle;

        [Space(5)]
        public Sprite checkMark;
        public Color checkMarkColor;

        public void ApplyTo(TMP_Dropdown target)
        {
            Apply(target);
        }
        void Apply(TMP_Dropdown dropdown)
        {
            var text = dropdown.GetComponentInChildren<TextMeshProUGUI>(true);

            faceStyle.ApplyTo(dropdown);
            faceTextStyle.ApplyTo(text);

            // The face target graphic, and later the toggle's graphic and target graphic, are
            // expected to be Images, since their sprite and color are set through these casts.
            var faceImage = dropdown.targetGraphic as Image;
            faceImage.color = faceColor;
            faceImage.sprite = faceElementSprite;

            dropdown.template.GetComponent<Image>().color = bkgColor;

            // The first Toggle found is the template item; its graphic is the checkmark and its
            // target graphic is the item background.
            var toggle = dropdown.GetComponentInChildren<Toggle>(true);
            var checkImage = toggle.graphic as Image;

            var itemImage = toggle.targetGraphic as Image;
            var itemText = toggle.GetComponentInChildren<TextMeshProUGUI>(true);

            itemImage.sprite = itemElementSprite;
            // The item image is reset to white so the item sprite is shown untinted.
            itemImage.color = Color.white;
            itemTextStyle.ApplyTo(itemText);
            itemStyle.ApplyTo(toggle);

            checkImage.sprite = checkMark;
            checkImage.color = checkMarkColor;

            var scrollRect = dropdown.GetComponentInChildren<ScrollRect>(true);
            scrollBarStyle.ApplyTo(scrollRect);
        }

    }
}
