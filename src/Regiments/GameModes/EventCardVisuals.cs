/*
 * Renders a single event card: localized header, description with replacements, flavour text, the
 * sprite, a background tinted by the card's positivity hint, and a selection marker. It fades the
 * canvas group in or out with a duration of 0.15.
 */
using UnityEngine;
using UnityEngine.UI;
using meldefen.Localization;
using meldefen.Fadeables;

namespace meldefen.Regiments.GameModes
{
	public class EventCardVisuals : MonoBehaviour
	{
		public L10NTextReplacer header;
		public Image image;
		public Image selectionMarker;
		public L10NTextReplacer desc;
		public L10NTextReplacer flavourDesc;
		public IndependentFadeableCanvasGroup ifcg;
		public Image diffuseBkg;

		public Color positiveColor;
		public Color negativeColor;
		public Color neutralColor;

		[Space(10)]
		public Color markerSelected;
		[Space(10)]
		public Color markerUnselected;

		public void Init(EventCardParametersBase cardParams){
			header.SetID(cardParams.headerLocID);
			desc.SetID(cardParams.descLocID, cardParams.locReplacements);
			flavourDesc.SetID(cardParams.flavourLocID);
			image.sprite = cardParams.image;

			// Only the sign matters: -0.5 gives the negative colour, and exactly 0 gives the
			// neutral one.
			if(cardParams.effectPositivity_Hint < 0){
				diffuseBkg.color = negativeColor;
			}else if(cardParams.effectPositivity_Hint > 0){
				diffuseBkg.color = positiveColor;
			}else{
				diffuseBkg.color = neutralColor;
			}

			
			ifcg.FadeIn(0.15f);
		}

		public void Veil(){
			header.SetID("LS_EventCard_Name_Veiled");
			image.sprite = RegManagerEventCards.active.VeiledCardSprite;
			desc.SetID("LS_EventCard_Desc_Veiled");
			flavourDesc.SetID("LS_EventCard_Flavour_Veiled");
			diffuseBkg.color = neutralColor;
			
			ifcg.FadeIn(0.15f);

			// Veiling also clears the selection highlight.
			SetSelected(false);
		}

		public void Hide(){
			ifcg.FadeOut(0.15f);
		}

		public void SetSelected(bool isSelected){
			selectionMarker.color = isSelected ? markerSelected : markerUnselected;
			// A selected card's image is tinted 20% of the way from white toward the marker
			// colour.
			image.color = isSelected ? Color.Lerp(Color.white, markerSelected, 0.2f) : Color.white;
		}
	}
}
