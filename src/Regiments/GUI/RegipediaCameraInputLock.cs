/*
 * Sets the Regipedia camera input lock while the pointer is over this UI element and clears it
 * when the pointer leaves.
 */
using meldefen.Regiments.Cameras;

using UnityEngine;
using UnityEngine.EventSystems;

namespace meldefen.Regiments.GUI {
	public class RegipediaCameraInputLock : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
		public void OnPointerEnter(PointerEventData eventData) {
			RegipediaCameraInput.active.inputLockActive = true;
		}

		public void OnPointerExit(PointerEventData eventData) {
			RegipediaCameraInput.active.inputLockActive = false;
		}
	}
}
