/*
 * Applies one page's sprite, overlay colour and label keys to an IntroScreenController. Apply
 * builds one key per pip from locKey and pageNumber. With the defaults, pip 0 gets
 * "LS_IntroSeq_Text__1_1" and pip 1 gets "LS_IntroSeq_Text__1_2".
 */
using UnityEngine;


namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    public class IntroScreenQuickSet : MonoBehaviour
    {
        public string locKey = "LS_IntroSeq_Text_";
        public int pageNumber = 1;
        public IntroScreenController isc;

        [Space(15)]
        public Sprite mainSprite;
        

        public Color bkgColor;


        public void Apply()
        {

            isc.mainImage.sprite = mainSprite;
            isc.copyImage.sprite = mainSprite;
            isc.colorOverlay.color = bkgColor;

            isc.locIds.Clear();
            for (int index = 0; index < isc.pips.Count; index++)
            {
                // locKey ends with an underscore and the format adds another, which gives the
                // double underscore.
                string locString = $"{locKey}_{pageNumber}_{index + 1}";
                isc.locIds.Add(locString);
                isc.pips[index].Debug_SetText(locString);
            }

        }
    }
}
