/*
 * Drives one card slot in the selection UI: it shows a card through its visuals and reports clicks
 * by slot index to the active RegManagerEventCards.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

namespace meldefen.Regiments.GameModes
{
	public class EventCardController : MonoBehaviour
	{
		/// <summary>
		/// Slot number sent on click; the inspector limits it to 0 to 3.
		/// </summary>
		[Range(0,3)]	
		public int index;
		
		public EventCardVisuals visuals;

		public Button button;

		void OnEnable(){
			button.onClick.AddListener(ButtonClickHandler);
		}

		void OnDisable(){
			button.onClick.RemoveListener(ButtonClickHandler);
		}

		void ButtonClickHandler(){
			RegManagerEventCards.active.OnCardSelected(index);	
		}

		public void Init(EventCardParametersBase cardParams, bool allowSelection){
			visuals.Init(cardParams);

			button.interactable = allowSelection;
		}

		public void Hide(){
			visuals.Hide();
		}

		public void Veil(){
			visuals.Veil();
			// A veiled card stays unclickable until Init is called again.
			button.interactable = false;
		}

		public void SetSelected(bool isSelected){
			visuals.SetSelected(isSelected);
		}
	}
}
